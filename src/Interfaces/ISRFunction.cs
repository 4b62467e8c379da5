/*
 * Contract for a function that takes a table id, a string and a keyword, optionally within a
 * transaction, and returns a string.
 */
using System.Data;

namespace ZalleVia.Interfaces
{
  /// <summary>
  /// Parser
  /// </summary>
  public interface ISRFunction
  {
    string SRFunction(int aTableId, string aStr, string aKeyword, IDbTransaction? t);
  }
}
