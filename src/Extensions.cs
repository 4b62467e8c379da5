using System;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Xml;
using System.IO;
using System.CodeDom;
using Microsoft.CSharp;
using System.Xml.Serialization;
using System.Data;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;
using System.Data.Common;

namespace ZalleVia
{
    public static class Extensions
    {
        /// <summary>
        /// DbDataReader initializes attributes on each access of this[...]. Better perfs with cache.
        /// </summary>
        static readonly ConditionalWeakTable<DbDataReader, Dictionary<string, int>> _columnCache = new ConditionalWeakTable<DbDataReader, Dictionary<string, int>>();

        /// <summary>
        /// Returns true if a column is present
        /// </summary>
        public static bool HasColumn(this DbDataReader dr, string name, out int index)
        {
            // The column map is kept per reader and dropped with it, so a later hit reads one
            // name instead of all; with duplicate column names the first index wins.
            Func<DbDataReader, Dictionary<string, int>> build = reader =>
            {
                // Lookups ignore case, so "ID" and "id" find the same column.
                var dict = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    var column = reader.GetName(i);
                    if (!dict.ContainsKey(column)) {
                        dict.Add(column, i);
                    }
                }
                return dict;
            };
            if (_columnCache.TryGetValue(dr, out var cached) && cached.TryGetValue(name, out index) && index < dr.FieldCount
                && string.Equals(dr.GetName(index), name, StringComparison.InvariantCultureIgnoreCase))
                return true;
            // No map yet, a miss, or a hit that no longer names that column (the reader moved on
            // with NextResult): the map is built from the current result set.
            var map = build(dr);
            _columnCache.AddOrUpdate(dr, map);
            return map.TryGetValue(name, out index);
        }

        /// <summary>
        /// Returns parameters names and values
        /// </summary>
        public static string Dump(this IDbDataParameter[] p)
        {
            StringBuilder sb = new StringBuilder();

            foreach (var param in p)
            {
                // Input parameters are marked " => " and all other directions " <= ", so output
                // values read as results.
                if (param.Direction == ParameterDirection.Input)
                {
                    sb.AppendLine(" => " + param.ParameterName + ": " + param.Value?.ToString().RemoveLineBreakes(" "));
                }
                else
                {
                    sb.AppendLine(" <= " + param.ParameterName + ": " + param.Value?.ToString().RemoveLineBreakes(" "));
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Checks if parameter exists in array of parameters.
        /// </summary>
		public static bool HasParam(this IDbDataParameter[] p, string name)
        {
            return Array.Exists(p, param => param.ParameterName.Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Returns parameter value from database's parameters array.
        /// </summary>
        public static object GetParam(this IDbDataParameter[] p, string name)
        {
            return Array.Find(p, param => param.ParameterName.Equals(name, StringComparison.OrdinalIgnoreCase))?.Value;
        }

        /// <summary>
        /// Checks if parameter exists in array of tuples.
        /// </summary>
		public static bool HasParam(this (string, object)[] p, string name)
        {
            return Array.Exists(p, param => param.Item1.Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Returns parameter value from database's parameters array, that is represented as tuple array.
        /// </summary>
        public static object GetParam(this (string, object)[] p, string name)
        {
            // With no match, Find returns a default tuple, so the result is null rather than an
            // exception.
            return Array.Find(p, param => param.Item1.Equals(name, StringComparison.OrdinalIgnoreCase)).Item2;
        }

        /// <summary>
        /// Converts bytes to string in specific encoding.
        /// </summary>
        public static string GetString(this byte[] b, int codepage = 1250)
        {
            string result = string.Empty;
            if (b != null)
            {
                // The default code page 1250 is Windows-1250, and a null array yields an empty
                // string.
                result = Encoding.GetEncoding(codepage).GetString(b);
            }

            return result;
        }

        public static bool IsEmpty(this byte[] b) {
            return b == null || b.Length == 0;
        }

        public static bool GetBit(this int b, int bitNumber)
        {
            // Bit 0 is the lowest; GetBit(5, 2) is true because 5 is binary 101.
            return (b & (1 << bitNumber)) != 0;
        }

        public static int SetBit(this int b, int bitNumber, bool value)
        {
            // The input is not changed; callers must use the return value, e.g. SetBit(5, 1, true)
            // returns 7.
            if (value)
                return b | (1 << bitNumber);
            else
                return b & ~(1 << bitNumber);
        }

        public static bool In(this int i, params int[] values)
        {
            return values.Contains(i);
        }

        /// <summary>
        /// Clamps to the bounds: InRange(15, 0, 10) returns 10 and InRange(-3, 0, 10) returns 0.
        /// </summary>
        public static int InRange(this int i, int min, int max)
        {
            if (i < min) return min;
            if (i > max) return max;
            return i;
        }

        public static bool IsEmpty(this int[] a)
        {
            return a == null || a.Length == 0;
        }

        public static bool In(this short i, params short[] values)
        {
            return values.Contains(i);
        }

        /// <summary>
        /// Konwertuje string na format RTF. Wymagana obsługa codepage 1250 Windows-1250
        /// </summary>
        public static string ToRtf(this string text)
        {
            // The header declares code page 1250 and charset 238 so the reader decodes non-ASCII
            // text as Central European.
            StringBuilder sb = new StringBuilder(@"{\rtf1\ansi\ansicpg1250\deff0{\fonttbl{\f0\fnil\fcharset238 MS Sans Serif;}}\f0\pard\fs16 ");

            foreach (char c in text)
            {
                switch (c)
                {
                    case '\\':
                    case '{':
                    case '}':
                        // RTF control characters get a backslash before the character itself is
                        // appended below.
                        sb.Append('\\');
                        break;
                    // Only \r becomes \par; a following \n is appended as a plain character, which
                    // RTF ignores.
                    case '\r':
                        sb.Append(@"\par");
                        break;
                }
                if (c <= 0x7f)
                    sb.Append(c);
                else
                    sb.Append(@"\u" + Convert.ToUInt32(c) + "?");
            }
            sb.Append("}");
            return sb.ToString();
        }

        /// <summary>
        /// Converts string to int.
        /// </summary>
        /// <returns>Parsed value, or default value when parsing failed.</returns>
        public static int ToIntDef(this string str, int def = 0)
        {
            return int.TryParse(str, NumberStyles.Integer, CultureInfo.InvariantCulture, out int result) ? result : def;
        }

        public static string Left(this string value, int count)
        {
            if (string.IsNullOrEmpty(value))
            {
            }
            else
            {
                // A negative count is treated as its absolute value, so Left("abcdef", -2) returns
                // "ab".
                count = Math.Abs(count);
                if (value.Length > count)
                {
                    value = value.Substring(0, count);
                }
            }
            return value;
        }

        /// <summary>
        /// Zwraca stringa z dużą pierwszą literą, a reszta zamieniona na małe litery
        /// </summary>
        public static string Capitalize(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {

            }
            else
            {
                // Only the first character goes upper case and all the rest lower case: "aBC"
                // becomes "Abc".
                value = value[0].ToString().ToUpper() + value.Substring(1).ToLower();
            }
            return value;
        }

        /// <summary>
        /// Usuwa znaki z stringa
        /// </summary>
        public static string Delete(this string value, int startIndex, int count)
        {
            if (string.IsNullOrEmpty(value))
            {
            }
            else
            {
                // Negative arguments are made positive before use.
                count = Math.Abs(count);
                startIndex = Math.Abs(startIndex);
                // When the range runs past the end, everything from startIndex on is cut:
                // Delete("abcdef", 4, 10) returns "abcd".
                if ((startIndex + count) > value.Length)
                {
                    string result = "";
                    if (startIndex > 0)
                    {
                        result = value.Left(startIndex);
                    }
                    value = result;
                }
                else
                {
                    value = value.Remove(startIndex, count);
                }
            }
            return value;
        }

        public static string RemoveLineBreakes(this string value, string subst = " ")
        {
            // Null, empty and whitespace-only input comes back unchanged.
            if (string.IsNullOrWhiteSpace(value)) {
                return value;
            }
            // "\r\n" is replaced first so a Windows line break turns into one substitute, not two.
            return value.Replace("\r\n", subst).Replace("\r", subst).Replace("\n", subst);
        }

        public static bool IsDigitsOnly(this string value)
        {
            // An empty string returns true; a null string throws.
            foreach (char c in value)
            {
                if (c < '0' || c > '9')
                    return false;
            }

            return true;
        }

        public static bool IsEmpty(this string value)
        {
            // Whitespace-only strings count as empty here, unlike string.IsNullOrEmpty.
            return string.IsNullOrWhiteSpace(value);
        }

        public static bool IsNotEmpty(this string value)
        {
            return !value.IsEmpty();
        }

        public static string ZamienNaMalePozaPierwsza(this string value)
        {
            if (value.IsEmpty())
            {

            }
            else
            {
                // A single character is upper-cased; longer values keep the first character as it
                // is and lower the rest.
                if (value.Length == 1)
                {
                    value = value.ToUpper();
                }
                else
                {
                    value = value.Substring(0, 1) + value.Substring(1).ToLower();
                }
            }
            return value;
        }

        public static bool Contains(this string source, string toCheck, StringComparison comparison)
        {
            if (source == null || toCheck == null) return false;
            return source.IndexOf(toCheck, comparison) >= 0;
        }

        public static string[] Split(this string source, string separator, StringSplitOptions options = StringSplitOptions.None)
        {
            if (source == null)
                return Array.Empty<string>();

            return source.Split(new[] { separator }, options);
        }

        public static string Replace(this string source, string oldValue, string newValue, StringComparison comparisonType)
        {
            // An empty oldValue would never advance the loop, so it returns the source unchanged.
            if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(oldValue))
                return source;

            int index = source.IndexOf(oldValue, comparisonType);
            if (index < 0)
                return source;

            string result = source;
            while (index >= 0)
            {
                result = result.Remove(index, oldValue.Length).Insert(index, newValue);
                // The search resumes after the inserted text, so a newValue containing oldValue is
                // not replaced again.
                index = result.IndexOf(oldValue, index + newValue.Length, comparisonType);
            }

            return result;
        }

        public static bool IsNull(this IDbDataParameter value)
        {
            return value.Value == null || value.Value.GetType() == typeof(DBNull);
        }

        /// <summary>
        /// Konwertuje datę na postać liczbową, często używaną format dany w aplikacjach.
        /// </summary>
        public static int GetClarionDate(this DateTime date)
        {
            // Day numbers count from 28 Dec 1800, so that date gives 0 and 1 Jan 1801 gives 4.
            var epoch = new DateTime(1800, 12, 28);
            return (date - epoch).Days;
        }

        /// <summary>
        /// Gets row value with specified type.
        /// </summary>
        /// <typeparam name="T">Row value type</typeparam>
        /// <param name="row">DataRow to extract value from</param>
        /// <param name="columnName">DataRow column name</param>
        /// <returns>DataRow's column value cast to specified type</returns>
        public static T Get<T>(this DataRow row, string columnName)
        {
            if (row == null)
            {
                throw new ArgumentNullException(nameof(row));
            }
            return row[columnName].As<T>();
        }

        /// <summary>
        /// Gets row's value with specified name, changing its type to specified
        /// </summary>
        /// <param name="row">DataRow to extract value from</param>
        /// <param name="columnName">Column name</param>
        /// <param name="type">New type of value</param>
        /// <returns>DataRow's column value with specified type</returns>
        public static object Get(this DataRow row, string columnName, Type type)
        {
            if (row == null)
            {
                throw new ArgumentNullException(nameof(row));
            }

            object value = row[columnName];
            // Null or DBNull becomes an empty string for strings, the zero value for value types,
            // and null otherwise.
            if (value == null || value == DBNull.Value)
            {
                if (type == typeof(string))
                {
                    return string.Empty;
                }
                if (type.IsValueType)
                {
                    return Activator.CreateInstance(type);
                }
                return null;
            }

            if (value.GetType() == type)
                return value;
            // Convert.ChangeType throws when the value cannot be converted to the requested type;
            // a nullable type converts to its underlying type.
            return Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type);
        }

        /// <summary>
        /// Gets value with specified type from DbDataReader
        /// </summary>
        /// <typeparam name="T">Value type</typeparam>
        /// <param name="reader">DbDataReader</param>
        /// <param name="index">Column index</param>
        /// <returns>Value pulled from reader</returns>
        public static T Get<T>(this DbDataReader reader, int index)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }
            return reader[index].As<T>();
        }

        /// <summary>
        /// Gets value from specified DbReader's column index with specified type
        /// </summary>
        /// <param name="reader">DbDataReader</param>
        /// <param name="index">Column index</param>
        /// <param name="type">Value's type</param>
        /// <returns>Value of type specified by Type argument</returns>
        public static object Get(this DbDataReader reader, int index, Type type)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            object value = reader[index];
            if (value == null || value == DBNull.Value)
            {
                if (type == typeof(string))
                {
                    return string.Empty;
                }
                if (type.IsValueType)
                {
                    return Activator.CreateInstance(type);
                }
                return null;
            }

            if (value.GetType() == type)
                return value;
            return Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type);
        }

        /// <summary>
        /// Zwraca czystą nazwę typu pozbawioną przestrzeni nazw itp.
        /// </summary>
        public static string PrimitiveTypeName(this Type type)
        {
            // Types outside System namespaces return their short name with no generic arguments.
            if (!type.FullName.StartsWith("System"))
            {

                return type.Name;
            }

            CSharpCodeProvider c = new CSharpCodeProvider();
            CodeTypeReference tr = new CodeTypeReference(type);

            string name = c.GetTypeOutput(tr);
            name = name.Replace("System.", "");
            if (name.Contains("Nullable<"))
            {
                // Nullable<int> comes out as "int?".
                name = name.Replace("Nullable", "").Replace(">", "").Replace("<", "") + "?";
            }

            return name;

        }


        /// <summary>
        /// Generic wrapper for dictionaries with default return value when key is missing.
        /// </summary>
        public static V Get<K, V>(this IDictionary<K, V> dictionary, K key, V def = default(V))
        {
            if (dictionary == null)
            {
                throw new ArgumentNullException(nameof(dictionary));
            }

            return dictionary.TryGetValue(key, out V result) ? result : def;
        }

        /// <summary>
        /// Wrapper for dictionaries with object values, returning the value converted to specified type.
        /// </summary>
        public static T Get<T>(this IDictionary<string, object> dictionary, string key, T def = default(T))
        {
            if (dictionary == null)
            {
                throw new ArgumentNullException(nameof(dictionary));
            }

            if (!dictionary.TryGetValue(key, out object o))
            {
                return def;
            }
            return o.As<T>();
        }

        public static T As<T>(this object o)
        {
            // Null or DBNull maps to an empty string, Consts.ZeroDate for DateTime, and default(T)
            // otherwise.
            if (o == null || o == DBNull.Value)
            {
                if (typeof(T) == typeof(string))
                {
                    return (T)(object)string.Empty;
                }
                else if (typeof(T) == typeof(DateTime))
                {
                    return (T)(object)Consts.ZeroDate;
                }
                else
                {
                    return default(T);
                }
            }

            if (o.GetType() == typeof(T))
            {
                return (T)o;
            }
            else
            {
                // Uses the current culture, so parsing strings such as decimals depends on the
                // machine's locale; a nullable T converts to its underlying type.
                return (T)Convert.ChangeType(o, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T));
            }
        }

        /// <summary>
        /// Wyciąga wartość właściwości z obiektu
        /// </summary>
        public static T GetPropertyValue<T>(this object o, string propertyName)
        {
            // Throws if the property does not exist or its value cannot be cast to T.
            return (T)o.GetType().GetProperty(propertyName).GetValue(o, null);
        }

        /// <summary>
        /// Serializuje obiekt z ustawieniami wcięć i pominiem znaków specjalnych
        /// </summary>
        public static string Serialize(this object o)
        {
            if (o == null)
            {
                throw new ArgumentNullException(nameof(o));
            }
            XmlSerializer serializer = new XmlSerializer(o.GetType());
            // With character checking off, control characters in the data are written out rather
            // than raising an error.
            XmlWriterSettings settings = new XmlWriterSettings { Indent = true, CheckCharacters = false };

            using (StringWriter outStream = new StringWriter())
            using (XmlWriter writer = XmlWriter.Create(outStream, settings))
            {
                serializer.Serialize(writer, o);
                return outStream.ToString();
            }
        }

        /// <summary>
        /// Konwersja path ignorująca namespace
        /// </summary>
        private static string ToLocalNameXPath(string xpath)
        {
            // Every step gets a local-name() test, so "ns:Root/Item" matches whatever namespace
            // the document uses.
            return Regex.Replace(xpath, @"(?:[\w]+:)?(\w+)(?=\/|$)", @"*[local-name()='$1']");
        }

        /// <summary>
        /// Odczyt wartości 
        /// </summary>
        public static string GetString(this XmlDocument doc, string xpath, string fallback = "")
        {
            return doc.SelectSingleNode(ToLocalNameXPath(xpath))?.InnerText ?? fallback;
        }

        /// <summary>
        /// Odczyt wartości 
        /// </summary>
        public static decimal GetDecimal(this XmlDocument doc, string xpath, decimal fallback = 0)
        {
            // The text is parsed with the invariant culture, so the decimal separator must be a
            // dot; empty or invalid text gives the fallback.
            return decimal.TryParse(
                doc.GetString(xpath), NumberStyles.Number, CultureInfo.InvariantCulture, out var val
            ) ? val : fallback;
        }
    }
}
