/*
 * Supplies the ODBC provider factory to the shared Db base class and builds the connection string
 * from a DSN and credentials. The server version is read from the open connection.
 */
using System;
using System.Data.Common;
using System.Data.Odbc;

namespace ZalleVia.DB
{
  public class OdbcDB : Db
  {
    // factory
    public override DbProviderFactory Factory()
    {
      return OdbcFactory.Instance;
    }

    // connection
    public override string GetConnectionString()
    {
      if (string.IsNullOrWhiteSpace(Name))
      {
        throw new Exception("Nieprawidłowe parametry dostępu do bazy danych: " + DbName + "!");
      }

      var b = new OdbcConnectionStringBuilder();
      b.Dsn = Name;
      // Uid and Pwd are added as raw keys because the ODBC builder has typed properties only for
      // Dsn and Driver.
      b.Add("Uid", User);
      b.Add("Pwd", Pass);

      return b.ConnectionString;
    }

    // server version
    public override string GetServerVersion()
    {
      CheckConnection();

      return connection!.ServerVersion;
    }
  }
}
