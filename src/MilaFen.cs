namespace ZalleVia
{
  public static partial class Utils
  {
    /// <summary>
    /// Pomocnicze metody do obsługi schematu 'milafen://'
    /// </summary>
    public static class MilaFen
    {
      /// <summary>prefiks schematu URL</summary>
      public const string URLPrefix = "milafen://";

      /// <summary>Budowa URL dla schematu MILAFEN</summary>
      public static string MilaFenURL(int tableId, int recordId = 0, string par = "")
      {
        if (recordId > 0)
        {
          return URLPrefix + tableId + "/" + recordId + (par.IsEmpty() ? "" : "?" + par);
        }

        return URLPrefix + tableId + (par.IsEmpty() ? "" : "?" + par);
      }
    }
  }
}
