/*
 * Holds one column's schema description: name, position, size and precision, CLR type,
 * nullability, key and identity flags and base table names. The Db classes read DefaultValue to
 * produce C# default text.
 */
using System;

namespace ZalleVia.DB
{
    public class DbColumnInfo
    {
        public string ColumnName { get; set; } = null!;
        public int ColumnOrdinal { get; set; }
        public int ColumnSize { get; set; }
        public int NumericPrecision { get; set; }
        public int NumericScale { get; set; }
        public Type DataType { get; set; } = null!;
        
        // MS SQLa definiuje ProviderType
        public int ProviderType { get; set; } 
        public bool IsLong { get; set; }
        public bool AllowDBNull { get; set; }
        public bool IsReadOnly { get; set; }
        public bool IsRowVersion { get; set; }
        public bool IsUnique { get; set; }
        public bool IsKey { get; set; }
        public bool IsAutoIncrement { get; set; }
        public bool IsAliased { get; set; }
        public bool IsExpression { get; set; }

        public string? BaseSchemaName { get; set; }
        public string? BaseCatalogName { get; set; }
        /// <summary>
        /// FbDb.GetSQLDefaults matches the catalog's field names against BaseColumnName, not
        /// ColumnName, when it fills DefaultValue.
        /// </summary>
        public string? BaseTableName { get; set; }
        public string? BaseColumnName { get; set; }

        /// <summary>
        /// Holds a parsed value, not raw SQL. It can be a DateTime, bool, string or converted
        /// number, or keyword text such as NOW, which FbDb.GetCSharpDefault turns into C# source.
        /// </summary>
        public object? DefaultValue { get; set; }
    }
}
