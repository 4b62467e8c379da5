/*
 * Checks the extension methods on strings, readers, rows, dictionaries, parameters, numbers, dates
 * and types against worked examples. Most asserts fix edge cases: null and DBNull turning into
 * type defaults, names matched ignoring case, lengths past the end clipped, and Windows-1250
 * decoding, which needs the provider Consts registers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Xunit;
using ZalleVia.DB;
using ZalleVia.Entities;

namespace ZalleVia.Tests
{
  public class ExtensionsTests
  {
    [Fact]
    public void StringExtensions()
    {
      Assert.EndsWith(@"\fs16 \u321?\{a\}\par" + "\r\n}", "Ł{a}\r\n".ToRtf());
      Assert.Equal(12, "12".ToIntDef());
      // Text that does not parse gives the default.
      Assert.Equal(5, "1x".ToIntDef(5));
      Assert.Equal("ab", "abcdef".Left(-2));
      Assert.Equal("ab", "ab".Left(5));
      Assert.Equal("Abc", "aBC".Capitalize());
      Assert.Equal("adef", "abcdef".Delete(1, 2));
      // A count past the end is clipped: from index 4 the rest is removed.
      Assert.Equal("abcd", "abcdef".Delete(4, 10));
      Assert.Equal("a b c", "a\r\nb\nc".RemoveLineBreakes());
      Assert.True("123".IsDigitsOnly());
      Assert.False("12a".IsDigitsOnly());
      Assert.True(" ".IsEmpty());
      // The first letter is upper-cased and the rest lowered, as "x" becoming "X" shows.
      Assert.Equal("Łódź", "ŁÓDŹ".ZamienNaMalePozaPierwsza());
      Assert.Equal("X", "x".ZamienNaMalePozaPierwsza());
      Assert.Equal("ayby", "aXbx".Replace("x", "y", StringComparison.OrdinalIgnoreCase));
      Assert.Equal("abb", "ab".Replace("b", "bb", StringComparison.Ordinal));
      // A null array gives an empty string.
      Assert.Equal("Łą", new byte[] { 0xA3, 0xB9 }.GetString());
      Assert.Equal("", ((byte[])null!).GetString());
    }

    [Fact]
    public void DataExtensions()
    {
      var table = new DataTable();
      table.Columns.Add("ID", typeof(int));
      table.Columns.Add("Nazwa", typeof(string));
      table.Rows.Add(7, DBNull.Value);

      using var reader = table.CreateDataReader();
      // Column lookup ignores case and returns the ordinal.
      Assert.True(reader.HasColumn("nazwa", out int index));
      Assert.Equal(1, index);
      Assert.False(reader.HasColumn("inna", out _));
      reader.Read();
      // Get converts to the requested type; DBNull gives that type's empty value, "" for string
      // and 0 for int.
      Assert.Equal("7", reader.Get<string>(0));
      Assert.Equal("", reader.Get(1, typeof(string)));
      Assert.Equal(7L, table.Rows[0].Get("ID", typeof(long)));
      Assert.Equal(0, table.Rows[0].Get("Nazwa", typeof(int)));
      Assert.Equal("", table.Rows[0].Get<string>("Nazwa"));
      // Nullable targets convert through their underlying type, so int 7 comes back as 7L for
      // long?.
      Assert.Equal(7, table.Rows[0].Get<int?>("ID"));
      Assert.Equal(7L, table.Rows[0].Get("ID", typeof(long?)));
      Assert.Equal(7L, reader.Get(0, typeof(long?)));

      // mapa kolumn po NextResult
      var second = new DataTable();
      second.Columns.Add("Kod", typeof(string));
      second.Columns.Add("ID", typeof(int));
      using var two = new DataTableReader(new[] { table, second });
      Assert.True(two.HasColumn("Nazwa", out _));
      // After NextResult the column map is rebuilt: ID is now ordinal 1 and Nazwa is gone.
      Assert.True(two.NextResult());
      Assert.True(two.HasColumn("ID", out index));
      Assert.Equal(1, index);
      Assert.True(two.HasColumn("kod", out _));
      Assert.False(two.HasColumn("Nazwa", out _));

      // A missing key gives the default, and a stored "5" converts to int.
      Assert.Equal("b", new Dictionary<int, string> { [1] = "a" }.Get(2, "b"));
      Assert.Equal(5, new Dictionary<string, object> { ["a"] = "5" }.Get<int>("a"));
      Assert.Equal(3, new Dictionary<string, object>().Get("a", 3));

      Assert.Equal("", ((object)null!).As<string>());
      // DBNull as DateTime is Consts.ZeroDate, not DateTime.MinValue.
      Assert.Equal(Consts.ZeroDate, DBNull.Value.As<DateTime>());
      Assert.Equal(0, DBNull.Value.As<int>());

      var db = new FbDb();
      var output = db.P("WYNIK", 1);
      // An output parameter is marked <= in Dump instead of =>.
      output.Direction = ParameterDirection.Output;
      IDbDataParameter[] p = { db.P("A", "x\ny"), db.P("B", null), output };
      Assert.True(p[1].IsNull());
      Assert.False(p[0].IsNull());
      // P stores null as DBNull, which IsNull reports; Dump writes a line per parameter, turning
      // line breaks inside values into spaces.
      Assert.Equal(" => A: x y\n => B: \n <= WYNIK: 1\n", p.Dump());
      Assert.True(p.HasParam("wynik"));
      // Names match ignoring case; GetParam returns the raw value, line break kept, or null for an
      // unknown name.
      Assert.Equal("x\ny", p.GetParam("a"));
      Assert.Null(p.GetParam("c"));

      (string, object)[] t = { ("A", 1) };
      Assert.True(t.HasParam("a"));
      Assert.Equal(1, t.GetParam("A"));
      Assert.Null(t.GetParam("B"));
    }

    [Fact]
    public void NumberDateAndTypeExtensions()
    {
      // Bits count from 0 at the low end: 5 is binary 101.
      Assert.True(5.GetBit(2));
      Assert.False(5.GetBit(1));
      Assert.Equal(7, 5.SetBit(1, true));
      Assert.Equal(6, 7.SetBit(0, false));
      Assert.True(3.In(1, 2, 3));
      Assert.False(((short)4).In(1, 2));
      // InRange clamps to the bounds.
      Assert.Equal(10, 15.InRange(0, 10));
      Assert.Equal(0, (-3).InRange(0, 10));
      // The date in this line is asserted as Clarion day 4.
      Assert.Equal(4, new DateTime(1801, 1, 1).GetClarionDate());

      Assert.Equal("int?", typeof(int?).PrimitiveTypeName());
      // The System. prefix and the entities' namespace are stripped; C# keywords, ? for nullable
      // and angle brackets for generics are used.
      Assert.Equal("Collections.Generic.List<string>", typeof(List<string>).PrimitiveTypeName());
      Assert.Equal("Zamhead", typeof(Zamhead).PrimitiveTypeName());
      Assert.Equal("ZAM/1", new Zamhead { Numerstr = "ZAM/1" }.GetPropertyValue<string>("Numerstr"));
    }
  }
}
