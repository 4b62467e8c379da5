/*
 * Checks the helper classes by example: dynamic fields injected into SELECT text, two-way lookups,
 * path and file-size formatting, milafen links, the stopwatch output, Polish string helpers,
 * parsers for settings text, and XML serialization with reads that ignore namespace prefixes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Xml;
using Xunit;
using ZalleVia.DB;

namespace ZalleVia.Tests
{
  public class HelperTests
  {
    [Fact]
    public void DynamicFieldsInjectIntoSelect()
    {
      var d = new DynamicFields();
      d.AddField("Users", new DynamicField { Name = "NAZWA", Type = typeof(string) });
      // Table names match ignoring case, so both fields land in the same table.
      d.AddField("USERS", new DynamicField { Name = "ILE", SQL = " COUNT(*) ", Type = typeof(int) });

      // Each field goes before FROM on its own line; a field with SQL is trimmed and aliased AS
      // its name.
      Assert.Equal("SELECT A ,NAZWA \n,COUNT(*) AS ILE \nFROM T", d.InjectSelectSQL("users", "SELECT A FROM T"));
      Assert.Equal("SELECT A FROM T", d.InjectSelectSQL("inna", "SELECT A FROM T"));
      Assert.Equal(new Dictionary<string, Type> { ["NAZWA"] = typeof(string), ["ILE"] = typeof(int) }, d.GetTypes("Users"));
      Assert.True(d.IsPhisicalColumn("users", "nazwa"));
      // Only fields without SQL count as physical columns, and an unknown table has none.
      Assert.False(d.IsPhisicalColumn("users", "ILE"));
      Assert.False(d.IsPhisicalColumn("inna", "NAZWA"));
    }

    /// <summary>
    /// Statusy.Instance holds the pairs given to the base constructor.
    /// </summary>
    class Statusy : Lookup<Statusy>
    {
      public Statusy() : base((1, "Nowy"), (2, "Zamknięty")) { }
    }

    [Fact]
    public void LookupMapsBothWays()
    {
      Assert.Equal("Zamknięty", Statusy.Instance.Get(2));
      // Names match ignoring case; an unknown id gives "" and an unknown or null name gives -1.
      Assert.Equal(2, Statusy.Instance.Get("ZAMKNIĘTY"));
      Assert.Equal("", Statusy.Instance.Get(9));
      Assert.Equal(-1, Statusy.Instance.Get("Inny"));
      Assert.Equal(-1, Statusy.Instance.Get(null!));
    }

    [Fact]
    public void IOAndMilaFen()
    {
      // Invariant culture fixes the decimal point that FormatFileSize prints.
      Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
      // Repeated trailing backslashes collapse into one.
      Assert.Equal(@"C:\a\", Utils.IO.IncludeTrailingBackslash(@"C:\a\\"));
      Assert.Equal("a_b_c_.txt", Utils.IO.ReplaceInvalidCharsInFilename("a/b:c?.txt"));
      Assert.Equal("500 B", Utils.IO.FormatFileSize(500));
      Assert.Equal("1.5 KB", Utils.IO.FormatFileSize(1536));
      // TB is the largest unit, so 2^50 bytes shows as 1024 TB.
      Assert.Equal("1024 TB", Utils.IO.FormatFileSize(1L << 50));

      Assert.Equal("milafen://5", Utils.MilaFen.MilaFenURL(5));
      Assert.Equal("milafen://5/7?a=1", Utils.MilaFen.MilaFenURL(5, 7, "a=1"));
      // A zero second id is left out of the link.
      Assert.Equal("milafen://5?a=1", Utils.MilaFen.MilaFenURL(5, 0, "a=1"));
    }

    [Fact]
    public void StoperPrintsMillisecondsThenWholeSeconds()
    {
      Stoper.Start();
      Assert.InRange(Stoper.ElapsedMs(), 0, 999);
      // Under a second the result is in ms.
      Assert.Matches(@"^\[\d+ ms\]$", Stoper.Stop());

      Stoper.Start();
      // This test takes over a minute; past it the result is whole seconds, 61 or 62 allowing for
      // delay.
      Thread.Sleep(61000);
      Assert.Matches(@"^\[6[12] s\]$", Stoper.Stop());
    }

    [Fact]
    public void StringHelpers()
    {
      Assert.Equal("Polna 5/3", Utils.String.FormatAdres("Polna", "5", "3"));
      // A blank house number is skipped, and so is an empty flat number.
      Assert.Equal("Polna 3", Utils.String.FormatAdres("Polna", " ", "3"));
      Assert.Equal("Polna 5", Utils.String.FormatAdres("Polna", "5", ""));

      string Plik(int n) => Utils.String.Odmien(n, "plik", "pliki", "plików");
      // 3 and 22 take the second form but 13 the third, so the tens digit counts; 5 and 0 take the
      // third.
      Assert.Equal(new[] { "1 plik", "3 pliki", "13 plików", "22 pliki", "5 plików", "0 plików" },
        new[] { Plik(1), Plik(3), Plik(13), Plik(22), Plik(5), Plik(0) });
      // With aDolacz false only the form is returned, without the number; one form is enough.
      Assert.Equal("szt.", Utils.String.Odmien(5, "szt.", aDolacz: false));

      string s = "a;b;c";
      // FetchStr cuts up to the separator and leaves the rest in s; with no separator it takes all
      // of s.
      Assert.Equal("a", Utils.String.FetchStr(ref s, ";"));
      Assert.Equal("b;c", s);
      Assert.Equal("b;c", Utils.String.FetchStr(ref s, "|"));
      Assert.Equal("", s);

      s = "abc def";
      Assert.Equal("abc def", Utils.String.FetchWords(ref s, 7, " "));
      // Whole words are taken while they fit the length and the separator after them is dropped; a
      // word longer than the length is cut at it, and an empty separator cuts by length alone.
      s = "abc def ghi";
      Assert.Equal("abc def", Utils.String.FetchWords(ref s, 8, " "));
      Assert.Equal("ghi", s);
      s = "abcdefgh xy";
      Assert.Equal("abcd", Utils.String.FetchWords(ref s, 4, " "));
      Assert.Equal("efgh xy", s);
      Assert.Equal("efgh", Utils.String.FetchWords(ref s, 4, ""));

      // The file name is trimmed before joining, and an empty path gives the bare name.
      Assert.Equal(@"C:\a\x.txt", Utils.String.CombinePathFileAlias(@"C:\a", " x.txt"));
      Assert.Equal("x.txt", Utils.String.CombinePathFileAlias("", "x.txt"));
    }

    [Fact]
    public void StringListParsers()
    {
      // ValueNL reads NAME=value lines and ValueCM comma-separated pairs; the key must equal the
      // whole name, so XA does not match A.
      Assert.Equal("2", Utils.StringList.ValueNL("A=1\r\nB=2", "B"));
      Assert.Equal("1", Utils.StringList.ValueNL("A=1\r\nB=2", "A"));
      Assert.Equal("?", Utils.StringList.ValueNL("A=1", "C", "?"));
      Assert.Equal("1", Utils.StringList.ValueCM("A=1,B=2", "A"));
      Assert.Equal("2", Utils.StringList.ValueCM("A=1,B=2", "B"));
      Assert.Equal("2", Utils.StringList.ValueNL("XA=1\r\nA=2", "A"));
      Assert.Equal("2", Utils.StringList.ValueCM("XA=1,A=2", "A"));
      // Each trimmed item is quoted for an SQL IN list with single quotes doubled; blank input
      // gives "".
      Assert.Equal("'1','O''Neil'", Utils.StringList.InList("1, O'Neil"));
      Assert.Equal("", Utils.StringList.InList(" "));
      // A line without = is a key with an empty value; a line starting with = stays whole as the
      // key.
      Assert.Equal(new Dictionary<string, string> { ["A"] = "1", ["B"] = "", ["=x"] = "" },
        Utils.StringList.ToDictionaryNL("A=1\r\nB\r\n=x"));
      // Quoted items may contain commas.
      Assert.Equal(new Dictionary<string, string> { ["A"] = "1", ["B"] = "x,y", ["C"] = "" },
        Utils.StringList.ToDictionaryCM("A=1,\"B=x,y\",C"));
    }

    public class Dok
    {
      public string Nazwa { get; set; } = "";
      public decimal Kwota { get; set; }
    }

    [Fact]
    public void XmlRoundTripAndNamespacedReads()
    {
      // The round trip must keep Polish letters and XML special characters.
      var dok = Utils.Xml.Deserialize<Dok>(Utils.Xml.Serialize(new Dok { Nazwa = "Łódź & <x>", Kwota = 1.25m }));
      Assert.Equal("Łódź & <x>", dok.Nazwa);
      Assert.Equal(1.25m, dok.Kwota);

      var doc = new XmlDocument();
      doc.LoadXml("<r:Root xmlns:r=\"urn:x\"><r:Kwota>1.5</r:Kwota><r:Zle>1 5</r:Zle></r:Root>");
      // Elements match by local name whatever the document's prefix, and an ns: prefix in the path
      // is accepted too.
      Assert.Equal("1.5", doc.GetString("ns:Root/Kwota"));
      Assert.Equal(1.5m, doc.GetDecimal("Root/Kwota"));
      Assert.Equal("brak", doc.GetString("Root/Inny", "brak"));
      // Text that is not a decimal falls back to the default.
      Assert.Equal(7m, doc.GetDecimal("Root/Zle", 7));
    }
  }
}
