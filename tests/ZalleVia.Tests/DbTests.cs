/*
 * Runs the providers against a live Firebird server and an ODBC data source, checking server
 * version, generator advance, column defaults turned into C# initializer text, and the exceptions
 * thrown for missing settings. The Collection attribute puts this class in one collection with
 * EnvTests, so xUnit does not run them in parallel while both advance GEN_ZALLEVIA.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FirebirdSql.Data.FirebirdClient;
using Xunit;
using ZalleVia.DB;

namespace ZalleVia.Tests
{
  // Firebird: serwer i baza z tests/setup.sh
  [Collection("GEN_ZALLEVIA")]
  public class DbTests
  {
    static FbDb Fb() => new FbDb { Name = "zallevia", Host = "localhost", DbName = "test" };

    [Fact]
    public void FbDbReadsServerVersion()
    {
      Assert.Contains("Firebird 3", Fb().GetServerVersion());
    }

    [Fact]
    public void FbDbAdvancesGenerator()
    {
      var db = Fb();
      // now is the current value, since the next call must return now + 1.
      int now = db.GEN_ID("GEN_ZALLEVIA");
      Assert.Equal(now + 1, db.GetNextID("GEN_ZALLEVIA"));
      // A name with a semicolon and an empty name both give -1, the value the Db base uses for a
      // name it cannot use.
      Assert.Equal(-1, db.GetNextID("GEN_ZALLEVIA;"));
      Assert.Equal(-1, db.GetNextID(""));

      using var con = new FbConnection(db.GetConnectionString());
      con.Open();
      using var t = con.BeginTransaction();
      // Given a transaction, the command runs on that transaction's connection and still advances
      // the same generator.
      Assert.Equal(now + 2, db.GetNextID("GEN_ZALLEVIA", t));
    }

    [Fact]
    public void FbDbBuildsCSharpDefaults()
    {
      var db = Fb();
      var cols = new List<DbColumnInfo>
      {
        new() { BaseColumnName = "NAZWA", DataType = typeof(string), AllowDBNull = true },
        new() { BaseColumnName = "ILOSC", DataType = typeof(decimal), AllowDBNull = true },
        new() { BaseColumnName = "DATA", DataType = typeof(DateTime), AllowDBNull = true },
        new() { BaseColumnName = "AKTYWNY", DataType = typeof(bool), AllowDBNull = true },
        new() { BaseColumnName = "USUNIETY", DataType = typeof(bool), AllowDBNull = true },
        new() { BaseColumnName = "ID", DataType = typeof(int) },
        new() { BaseColumnName = "BRAK", DataType = typeof(DateTime) },
        new() { BaseColumnName = "BRAK", DataType = typeof(string), AllowDBNull = true },
        new() { BaseColumnName = "BRAK", DataType = typeof(string), DefaultValue = "C:\\x \"y\"\r\n" },
        new() { BaseColumnName = "BRAK", DataType = typeof(float), DefaultValue = 2.5f },
      };
      db.GetSQLDefaults("DOMYSLNE", cols);

      Assert.Equal(1.5m, cols[1].DefaultValue);
      // Only ILOSC is asserted to take its value from table DOMYSLNE. Non-null columns without a
      // default get their type's empty value (0, Consts.ZeroDate), a nullable one gets null, and a
      // preset string default is escaped as a C# literal.
      Assert.Equal(new[] { "\"O'Neil\"", "1.5m", "DateTime.Now", "true", "false", "0", "Consts.ZeroDate", null,
        @"""C:\\x \""y\""\r\n""", "2.5f" },
        cols.Select(db.GetCSharpDefault));
    }

    [Fact]
    public void OdbcDBReadsServerVersionThroughDsn()
    {
      Assert.StartsWith("3.", new OdbcDB { Name = "ZalleVia" }.GetServerVersion());
    }

    [Fact]
    public void SqlDbBuildsConnectionString()
    {
      var db = new SqlDb { Host = "serwer", Name = "baza", User = "jan", Pass = "tajne" };
      // Settings go into an SQL Server connection string in fixed order, with pooling on and
      // encryption off.
      Assert.Equal("Data Source=serwer;Initial Catalog=baza;User ID=jan;Password=tajne;Pooling=True;Encrypt=False",
        db.GetConnectionString());
    }

    [Fact]
    public void ProvidersRejectMissingSettings()
    {
      // The message holds DbName followed by '!'; with DbName "'test" it must contain "'test'!",
      // so a closing quote follows the name.
      Assert.Contains("'test'!", Assert.Throws<Exception>(() => new FbDb { DbName = "'test" }.GetServerVersion()).Message);
      Assert.Contains("dsn!", Assert.Throws<Exception>(() => new OdbcDB { DbName = "dsn" }.GetServerVersion()).Message);
      // SqlDb already checks its settings in GetConnectionString, and a password alone is not
      // enough.
      Assert.Contains("mssql!", Assert.Throws<Exception>(() => new SqlDb { Pass = "x", DbName = "mssql" }.GetConnectionString()).Message);
    }
  }
}
