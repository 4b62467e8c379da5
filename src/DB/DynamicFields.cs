/*
 * Keeps a list of extra fields for each table, with table names matched regardless of case, and
 * splices them into SELECT statements. AddField fills the registry. InjectSelectSQL turns a
 * table's fields into ", expr AS name" lines and inserts them before the last FROM. GetTypes and
 * IsPhisicalColumn answer per-field questions from the same lists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System;

namespace ZalleVia.DB
{
    public class DynamicField
    {
        public string Name { get; set; } = null!;
        public string? SQL { get; set; }
        public System.Type Type { get; set; } = null!;
    }

    public class DynamicFields
    {
        // Używamy słownika: Klucz = Nazwa tabeli, Wartość = Lista pól
        // StringComparer.OrdinalIgnoreCase ignoruje wielkość liter (Users = USERS)
        private Dictionary<string, List<DynamicField>> _dynamicFields =
            new Dictionary<string, List<DynamicField>>(StringComparer.OrdinalIgnoreCase);

        public void AddField(string table, DynamicField field)
        {
            if (!_dynamicFields.ContainsKey(table))
            {
                _dynamicFields[table] = new List<DynamicField>();
            }

            _dynamicFields[table].Add(field);
        }

        private string GetSelectSQL(string table)
        {
            if (_dynamicFields.ContainsKey(table))
            {
                var lst = _dynamicFields[table];
                StringBuilder sb = new StringBuilder();
                foreach (var f in lst)
                {
                    if (string.IsNullOrWhiteSpace(f.SQL))
                    {
                        // A field without SQL is an existing column, so only its name is listed.
                        // Each line starts with a comma because it is placed after the statement's
                        // own select list.
                        sb.AppendLine(","+f.Name+" ");
                    }
                    else
                    {
                        sb.AppendLine("," + f.SQL.Trim() + " AS " + f.Name + " ");
                    }
                }
                return sb.ToString();
            }

            return "";
        }

        public string InjectSelectSQL(string table, string sql)
        {
            var add = GetSelectSQL(table);

            if (!string.IsNullOrWhiteSpace(add))
            {
                // The last FROM is taken, so a FROM in a subquery earlier in the select list gets
                // no fields. For example, "SELECT a FROM T" with field X becomes "SELECT a ,X
                // \r\nFROM T".
                int pos = sql.LastIndexOf("FROM", StringComparison.OrdinalIgnoreCase);
                return sql.Insert(pos, add);
            }

            return sql;
        }

        public Dictionary<string, Type> GetTypes(string table)
        {
            var dict = new Dictionary<string, Type>();

            if (_dynamicFields.ContainsKey(table))
            {
                // Używamy pętli foreach z kolekcji wartości _dynamicFields[table]
                foreach (var df in _dynamicFields[table])
                {
                    // Unlike the registry, this dictionary compares keys with case, and Add throws
                    // on a repeated field name.
                    dict.Add(df.Name, df.Type);
                }
            }

            return dict;
        }

        public bool IsPhisicalColumn(string table, string column)
        {
            if (_dynamicFields.TryGetValue(table, out var fields))
            {
                var field = fields.FirstOrDefault(f => f.Name.Equals(column, StringComparison.OrdinalIgnoreCase));
                // Only a registered field without SQL counts as physical. Computed fields and
                // unregistered columns give false.
                return field != null && string.IsNullOrWhiteSpace(field.SQL);
            }
            return false;
        }
    }
}
