/*
 * Supplies the SQL Server client factory and turns the base class's host, database name and
 * credentials into a pooled connection string.
 */
using System;
using System.Data.Common;
using Microsoft.Data.SqlClient;

namespace ZalleVia.DB
{
  public class SqlDb : Db
  {
    // factory
    public override DbProviderFactory Factory()
    {
      return SqlClientFactory.Instance;
    }

    // connection
    public override string GetConnectionString()
    {
      // Throws only when host, database name and user are all blank. Any one of them being set is
      // enough to build a string.
      if (string.IsNullOrWhiteSpace(Host) && string.IsNullOrWhiteSpace(Name) && string.IsNullOrWhiteSpace(User))
      {
        throw new Exception("Nieprawidłowe parametry dostępu do bazy danych: " + DbName + "!");
      }

      var b = new SqlConnectionStringBuilder();
      b.DataSource = Host;
      b.InitialCatalog = Name;
      b.Pooling = true;
      b.UserID = User;
      b.Password = Pass;
      // Optional lets the connection go ahead without encryption when the server does not demand
      // it.
      b.Encrypt = SqlConnectionEncryptOption.Optional;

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
