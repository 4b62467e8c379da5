using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace ZalleVia.DB
{
  /// <summary>
  /// Base of the database providers: access settings, one shared connection opened on first use,
  /// and the query helpers that the providers call.
  /// </summary>
  public abstract class Db
  {
    // nazwa bazy (dla ODBC nazwa DSN)
    public string Name { get; set; } = "";
    public string Host { get; set; } = "";
    public string User { get; set; } = "";
    public string Pass { get; set; } = "";

    // nazwa połączenia pokazywana w komunikatach błędów
    public string DbName { get; set; } = "";

    protected DbConnection? connection;

    // factory
    public abstract DbProviderFactory Factory();

    // connection
    public abstract string GetConnectionString();

    // server version
    public abstract string GetServerVersion();

    /// <summary>
    /// Creates the connection on first use and opens it when it is not open.
    /// </summary>
    public void CheckConnection()
    {
      if (connection == null)
      {
        connection = Factory().CreateConnection()!;
        connection.ConnectionString = GetConnectionString();
      }

      if (connection.State != ConnectionState.Open)
      {
        connection.Open();
      }
    }

    /// <summary>
    /// Parameter of this provider.
    /// </summary>
    public DbParameter P(string name, object? value)
    {
      var p = Factory().CreateParameter()!;
      p.ParameterName = name;
      p.Value = value ?? DBNull.Value;
      return p;
    }

    /// <summary>
    /// A command given a transaction runs on that transaction's connection, inside it.
    /// </summary>
    private DbCommand Command(string sql, IDbTransaction? t, IDbDataParameter[] parameters)
    {
      DbCommand cmd;
      if (t != null)
      {
        cmd = (DbCommand)t.Connection!.CreateCommand();
        cmd.Transaction = (DbTransaction)t;
      }
      else
      {
        CheckConnection();
        cmd = connection!.CreateCommand();
      }

      cmd.CommandText = sql;
      foreach (var p in parameters)
      {
        cmd.Parameters.Add(p);
      }
      return cmd;
    }

    /// <summary>
    /// First column of the first row, or def when there is no row.
    /// </summary>
    public T GetScalar<T>(string sql, IDbTransaction? t, T def)
    {
      using var cmd = Command(sql, t, Array.Empty<IDbDataParameter>());
      using var dr = cmd.ExecuteReader();
      return dr.Read() ? dr[0].As<T>() : def;
    }

    /// <summary>
    /// First column as key, second as value; returns the number of rows read.
    /// </summary>
    public int GetDictionary<K, V>(string sql, out Dictionary<K, V> results, IDbTransaction? t, params IDbDataParameter[] parameters) where K : notnull
    {
      results = new Dictionary<K, V>();
      int rows = 0;

      using var cmd = Command(sql, t, parameters);
      using var dr = cmd.ExecuteReader();
      while (dr.Read())
      {
        results[dr[0].As<K>()] = dr[1].As<V>();
        rows++;
      }
      return rows;
    }

    /// <summary>
    /// Fills DbColumnInfo.DefaultValue from the database; the base reads nothing.
    /// </summary>
    public virtual void GetSQLDefaults(string tableName, List<DbColumnInfo> columns, IDbTransaction? t = null)
    {
    }

    /// <summary>
    /// C# source text for a property initializer; the base has none.
    /// </summary>
    public virtual string? GetCSharpDefault(DbColumnInfo col)
    {
      return null;
    }

    /// <summary>
    /// Next value of the generator; the base gives -1, as GEN_ID does for a name it cannot use.
    /// </summary>
    public virtual int GetNextID(string generatorName, IDbTransaction? t = null)
    {
      return -1;
    }
  }
}
