/*
 * Formats one log line as "[threadId] H:mm:ss.fff message (member() in file:line)" ending in CRLF,
 * with the path cut down to its file name.
 */
using System;
using System.IO;
using System.Threading;

namespace ZalleVia
{
  public static partial class Utils
  {
    public static class Log
    {
      public static string FormatLogMessage(object? sender, string message, int logLevel, int line, string? path, string name)
      {
        return "[" + Thread.CurrentThread.ManagedThreadId.ToString() + "] " + DateTime.Now.ToString("H:mm:ss.fff") + " " + message + " (" + name.ToString() + "() in " + Path.GetFileName(path) + ":" + line.ToString() + ")\r\n";
      }
    }
  }
}
