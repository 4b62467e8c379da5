using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.VisualBasic.FileIO;

namespace ZalleVia
{
  public static partial class Utils
  {
    public static class StringList
    {
      // ------------------------
      // zrodla z układem name=value
      // ------------------------
      // parser do wyszukiwania nazwa=wartość w zrodle z separatorem #13#10 
      public static string ValueNL(string list, string key, string def = "")
      {
        if (string.IsNullOrEmpty(list) || string.IsNullOrEmpty(key))
          return def;

        // klucz tylko na początku linii
        int start = list.IndexOf(key + "=");
        while (start > 0 && list[start - 1] != '\n' && list[start - 1] != '\r')
          start = list.IndexOf(key + "=", start + 1);
        if (start == -1)
          return def;

        // Value runs to the next '\r' or the end of the list.
        var val = list.Substring(start + key.Length + 1);

        start = val.IndexOf('\r');
        if (start == -1)
          return val;

        return val.Substring(0, start);
      }

      // parser do wyszukiwania nazwa=wartość w zrodle z separatorem ',' 
      public static string ValueCM(string list, string key, string def = "")
      {
        if (string.IsNullOrEmpty(list) || string.IsNullOrEmpty(key))
          return def;

        // klucz tylko na początku pozycji listy
        int start = list.IndexOf(key + "=");
        while (start > 0 && list[start - 1] != ',' && list[start - 1] != ' ')
          start = list.IndexOf(key + "=", start + 1);
        if (start == -1)
          return def;

        var val = list.Substring(start + key.Length + 1);

        start = val.IndexOf(",");
        if (start == -1)
          return val;

        return val.Substring(0, start);
      }

      /// <summary>
      /// Konwertuje string z przecinkami na ciąg `'x','y'` odpowiedni do INline w Sql
      /// </summary>
      public static string InList(string commaText)
      {
        // np. 1,2 => '1','2'
        if (string.IsNullOrWhiteSpace(commaText)) return "";
        // Single quotes inside items are doubled, as SQL string literals require.
        return string.Join(",", commaText.Split(',').Select(x => "'" + x.Trim().Replace("'", "''") + "'"));
      }

      // ------------------------
      // dictionary <-> source
      // ------------------------
      // rozbija liste NL na dictionary
      // Konwertuje string w formacie 'klucz=wartość\rklucz2=wartość2' do Dictionary<string, string>
      public static Dictionary<string, string> ToDictionaryNL(string list)
      {
        var result = new Dictionary<string, string>();
        if (string.IsNullOrWhiteSpace(list)) return result;

        // dzielimy po znakach nowej linii 
        foreach (var line in list.Split("\r\n", StringSplitOptions.None))
        {
          if (string.IsNullOrWhiteSpace(line)) continue;
          
          int pos = line.IndexOf("=");
          // A line starting with '=' has pos 0 and is stored whole as a key with an empty value.
          if (pos > 0)
          {
            string key = line.Substring(0, pos);
            string val = line.Substring(pos + 1);
            // Later duplicate keys overwrite earlier ones.
            result[key] = val;
          }
          else
          {
            result[line] = ""; // brak wartości został przypisany do klucza
          }
        }
        return result;
      }

      // rozbija liste CSV na dictionary
      // Konwertuje string w formacie 'klucz=wartość,klucz2=wartość2' do Dictionary<string, string>
      public static Dictionary<string, string> ToDictionaryCM(string list)
      {
        var result = new Dictionary<string, string>();
        if (string.IsNullOrWhiteSpace(list)) return result;

        string[] fields;
        using (var parser = new TextFieldParser(new StringReader(list)))
        {
          parser.Delimiters = new[] { "," };
          parser.HasFieldsEnclosedInQuotes = true; // kontroluje znaki ""
          // Only the first CSV record is read; text after a line break is ignored.
          fields = parser.ReadFields()!;
        }

        foreach (var pair in fields!)
        {
          if (string.IsNullOrWhiteSpace(pair)) continue;
          
          int pos = pair.IndexOf("=");
          if (pos > 0)
          {
            string key = pair.Substring(0, pos);
            string val = pair.Substring(pos + 1);
            result[key] = val;
          }
          else
          {
            result[pair] = ""; // brak wartości został przypisany do klucza
          }
        }
        return result;
      }
    }
  }
}
