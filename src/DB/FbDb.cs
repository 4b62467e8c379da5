using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Data;
using System.Data.Common;

using FirebirdSql.Data.FirebirdClient;

namespace ZalleVia.DB
{
  /// <summary>
  /// Firebird provider; defaults to dialect 3 and the WIN1250 charset when these are unset or
  /// invalid.
  /// </summary>
  public class FbDb : Db
  {
    // Właściwość publiczna dla dialektu baz Firebird
    public int DBDialect { get; set; } = 3;

    // Właściwość publiczna dla kodowania znaków
    public string DBCharset { get; set; } = "WIN1250";

    // factory
    public override DbProviderFactory Factory()
    {
       return FirebirdClientFactory.Instance;
    }

    // connection
    public override string GetConnectionString()
    {
      if (string.IsNullOrWhiteSpace(Name))
      {
        throw new Exception("Nieprawidłowe parametry dostępu do bazy danych: " + DbName + "'!");
      }

      var b = new FbConnectionStringBuilder();
      b.Database = Name;
      b.DataSource = string.IsNullOrWhiteSpace(Host) ? "127.0.0.1" : Host;

      // A dialect of zero or below falls back to 3.
      b.Dialect = DBDialect <= 0 ? 3 : DBDialect;

      b.Charset = string.IsNullOrWhiteSpace(DBCharset) ? "WIN1250" : DBCharset;

      b.Pooling = true;
      b.IsolationLevel = IsolationLevel.ReadCommitted;

      // Empty credentials fall back to the Firebird default sysdba account.
      b.UserID = string.IsNullOrWhiteSpace(User) ? "sysdba" : User;
      b.Password = string.IsNullOrWhiteSpace(Pass) ? "masterkey" : Pass;

      b.FetchSize = 1500;
      b.PacketSize = 16384;

      // Do diagnostyki w IBExpert / logach serwera
      b.ApplicationName = Process.GetCurrentProcess().MainModule?.FileName;

      return b.ConnectionString;
    }

    // server version
    public override string GetServerVersion()
    {
      CheckConnection();

      FbDatabaseInfo dbinfo = new FbDatabaseInfo((FbConnection)connection!);
      return dbinfo.GetServerVersion();
    }

    // generator
    public int GEN_ID(string name, int step = 0, IDbTransaction? t = null)
    {
      if (string.IsNullOrWhiteSpace(name)) return -1;

      // nazwa generatora nie może być parametrem, dopuszczamy tylko znaki identyfikatora
      foreach (char ch in name)
      {
        if (!char.IsLetterOrDigit(ch) && ch != '_' && ch != '$') return -1;
      }

      // The name is spliced into the SQL text, so the character check above is what keeps
      // arbitrary text out of the statement.
      string Stmt = $"SELECT GEN_ID({name}, {step}) FROM RDB$DATABASE";
      return GetScalar(Stmt, t, 0);
    }

    /// <summary>
    /// Fills DefaultValue by matching BaseColumnName against RDB$RELATION_FIELDS; columns without a
    /// stored default are left untouched.
    /// </summary>
    public override void GetSQLDefaults(string tableName, List<DbColumnInfo> columns, IDbTransaction? t = null)
    {
      base.GetSQLDefaults(tableName, columns);

      if (tableName.IsEmpty() || columns == null || columns.Count == 0)
        return;

      string sql = @"
SELECT TRIM(RDB$FIELD_NAME), RDB$DEFAULT_SOURCE 
FROM RDB$RELATION_FIELDS 
WHERE RDB$RELATION_NAME = @TAB AND RDB$DEFAULT_SOURCE IS NOT NULL";

      // The transaction is passed here but not to the base call above.
      if (GetDictionary<string, string>(sql, out var results, t, P("TAB", tableName)) > 0)
      {
        foreach (var col in columns)
        {
          if (results.TryGetValue(col.BaseColumnName!, out string? rawDefault))
          {
            // parsowanie i zapisanie 'czystej' wartości do DefaultValue
            col.DefaultValue = ParseFirebirdDefault(rawDefault!, col.DataType!);
          }
        }
      }
    }

    /// <summary>
    /// Returns C# source text for a property initializer, or null when the column is nullable and
    /// has no default.
    /// </summary>
    public override string? GetCSharpDefault(DbColumnInfo col)
    {
      if (col.DefaultValue != null)
      {
        var str = col.DefaultValue.ToString()!;
        var str_u = str.ToUpper();

        // jeśli typ to DateTime (lub pokrewny), próbujemy wykryć słowa kluczowe bazy
        if (col.DataType == typeof(DateTime))
        {
          // obsługa znaczników czasu generowanych po stronie serwera
          if (str_u.Contains("NOW") || str_u.Contains("CURRENT_TIMESTAMP") || str_u.Contains("TODAY"))
            return "DateTime.Now";

          // obsługa konkretnych dat z bazy (np. '2024-01-01') skonwertowanych wcześniej na DateTime
          if (col.DefaultValue is DateTime dt)
            return $"new DateTime({dt.Year}, {dt.Month}, {dt.Day}, {dt.Hour}, {dt.Minute}, {dt.Second})";
        }

        // obsługa stringów, cudzysłowy
        if (col.DataType == typeof(string))
        {
          // pusty string
          if (string.IsNullOrEmpty(str))
            return "string.Empty";
            
          // używamy cudzysłowów dla konkretnych stałych tekstowych, ze znakami ucieczki C#
          return "\"" + str.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\n", "\\n") + "\"";
        }

        // obsługa boola
        if (col.DataType == typeof(bool))
        {
          // Only "1" or "TRUE" (any case) give true; any other text gives false.
          return (str == "1" || str_u == "TRUE") ? "true" : "false";
        }

        // dla liczb zwracamy wartość (z zamianą przecinka na kropkę dla invariant englisch) z przyrostkiem m/f dla decimal/float
        return str.Replace(",", ".") + (col.DataType == typeof(decimal) ? "m" : col.DataType == typeof(float) ? "f" : "");
      }

      // jeśli kolumna nie dopuszcza NULL, a w bazie nie ma defaulta 
      // musimy nadać f/w jakiś sensowny startowy domyślny 
      // jest to potrzebne żeby kod kompilował się bez ostrzeżeń i wdruwał do bazy jeżeli offline pracujemu
      if (!col.AllowDBNull)
      {
        if (col.DataType == typeof(string))
          return "string.Empty";
        
        if (col.DataType == typeof(DateTime))
          return "Consts.ZeroDate";

        if (col.DataType == typeof(bool))
          return "false";
          
        return "0";
      }

      // brak domyślnego w ogóle 
      return null; 
    }

    /// <summary>
    /// Strips the DEFAULT keyword and surrounding spaces and quotes, e.g. "DEFAULT 'abc'" becomes
    /// "abc", then converts to targetType. Any conversion failure returns null.
    /// </summary>
    private object? ParseFirebirdDefault(string raw, Type targetType)
    {
      if (string.IsNullOrWhiteSpace(raw)) return null;

      // oczyszczanie stringu Firebirda (usunięcie 'DEFAULT ' i cudzysłowów/pojedynczych cudzysłowów)
      var clean = raw.Replace("DEFAULT", "", StringComparison.OrdinalIgnoreCase)
                     .Trim(new[] { ' ', '\'', '"' });
      
      var cleanUpper = clean.ToUpper();

      try
      {
        if (targetType == typeof(DateTime))
        {
          // wykrywanie słów kluczowych - nie konwertujemy ich na sztywna datę
          if (cleanUpper.Contains("NOW") || cleanUpper.Contains("TODAY") || cleanUpper.Contains("CURRENT_TIMESTAMP"))
          {
            return clean; // zwracamy jako string, generator C# (GetCSharpDefault) zajmie się tym później
          }

          // próba parsowania typowego formatu daty z bazy (np. 2024-03-19 lub 01.01.2000 )
          if (DateTime.TryParse(clean, out var dt))
            return dt;

          return null;
        }
        
        if (targetType == typeof(bool))
        {
          return (clean == "1" || cleanUpper.Equals("TRUE"));
        }

        if (targetType == typeof(string))
        {
          // podwojony apostrof w literale SQL to jeden znak
          return clean.Replace("''", "'");
        }

        // Invariant culture makes "1.5" parse the same regardless of the machine locale.
        return Convert.ChangeType(clean, targetType, System.Globalization.CultureInfo.InvariantCulture);
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Advances the generator by one and returns the new value.
    /// </summary>
    public override int GetNextID(string generatorName, IDbTransaction? t = null)
    {
      return GEN_ID(generatorName, 1, t);
    }
  }
}
