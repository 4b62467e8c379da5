/*
 * Exercises FKConnector's protected text builders through a subclass that exposes them, with
 * settings given as NAME=value lines in Ekspkonf.Parametry and one fixed order header. It covers
 * joined remarks and descriptions, single field values with prefix and suffix, operator choice by
 * setting, and EWData placing each entity kind in its own property.
 */
using Xunit;
using ZalleVia.Entities;

namespace ZalleVia.Tests
{
  public class FKConnectorTests
  {
    /// <summary>
    /// Connection members are stubs; only the wrappers are used.
    /// </summary>
    class Connector : FKConnector
    {
      public override string SystemOut => "TEST";
      public override bool Connect() => true;
      public override void Disconnect() { }

      public string U(Zamhead z) => Uwagi(z);
      public string O(Zamhead z) => Opis(z);
      public string W(Zamhead z, string pole, string prefix = "", string sufix = "") => WartoscPola(z, pole, "", prefix, sufix);
      public Operator? Op(Zamhead z, string pole) => OperatorZamowienia(z, pole);
    }

    static Connector Make(params string[] lines) =>
      new Connector { Ekspkonf = new Ekspkonf { Parametry = string.Join("\r\n", lines) } };

    static readonly Zamhead Z = new Zamhead
    {
      Numer = 7, Numerstr = "ZAM/7", Numerobcy = "X-9", Uwagi = " ", Opis = "opis",
      Kategoria = new Kategoria { Nazwa = "Hurt" }, OperatorAkc = new Operator()
    };

    [Fact]
    public void UwagiJoinEnabledFieldsWithPrefixes()
    {
      var c = Make("ZAMHEAD_UWAGI_NUMERSTR=1", "ZAMHEAD_UWAGI_NUMERSTR_PREFIX=Nr: ",
        "UWAGI_NUMEROBCY=1", "UWAGI_NUMEROBCY_PREFIX=Obcy: ", "ZAMHEAD_UWAGI_UWAGI=1", "ZAMHEAD_UWAGI_OPIS=0");
      // Enabled fields join with \r\n, each after its _PREFIX; the ZAMHEAD_ start of a name is
      // optional, a blank Uwagi is skipped and 0 leaves Opis out.
      Assert.Equal("Nr: ZAM/7\r\nObcy: X-9", c.U(Z));
    }

    [Fact]
    public void OpisStartsWithUserColumn()
    {
      var c = Make("ZAMHEAD_OPIS_USER=NUMEROBCY", "ZAMHEAD_OPIS_OPIS=1", "ZAMHEAD_OPIS_OPIS_PREFIX=O: ", "ZAMHEAD_OPIS_UWAGI=1");
      // The column named by _USER comes first without a prefix, and an unknown column gives "".
      Assert.Equal("X-9\r\nO: opis", c.O(Z));
      Assert.Equal("", Make("ZAMHEAD_OPIS_USER=NIEMA").O(Z));
    }

    [Fact]
    public void WartoscPolaMapsFieldsAndAddsPrefix()
    {
      var c = Make("A=KATEGORIA", "B=NUMER", "C=UWAGI", "D=tekst", "PRE=[", "SUF=]");
      // KATEGORIA gives the category's Nazwa and NUMER the number; prefix and suffix are settings
      // too, left off a blank or null value, and text naming no property is returned as is.
      Assert.Equal("[Hurt]", c.W(Z, "A", "PRE", "SUF"));
      Assert.Equal("7", c.W(Z, "B"));
      Assert.Equal("", c.W(Z, "C", "PRE"));
      Assert.Equal("", c.W(new Zamhead { Uwagi = null! }, "C"));
      Assert.Equal("tekst", c.W(Z, "D"));
      Assert.Equal("", c.W(Z, "NIEMA"));
    }

    [Fact]
    public void OperatorZamowieniaFollowsSetting()
    {
      var c = Make("OP=IDOPERATORAAKC", "INNY=IDOPERATORA");
      // IDOPERATORAAKC picks OperatorAkc; IDOPERATORA picks Operator, null here, and an unset
      // setting gives null.
      Assert.Same(Z.OperatorAkc, c.Op(Z, "OP"));
      Assert.Null(c.Op(Z, "INNY"));
      Assert.Null(c.Op(Z, "NIEMA"));
    }

    [Fact]
    public void EWDataPlacesEachEntityKind()
    {
      var e = new Ekspkonf();
      // The third argument lands in the property of its type, and the others stay null.
      Assert.NotNull(new EWData(e, new Konfimport(), new Towar()).Towar);
      Assert.NotNull(new EWData(e, new Konfimport(), new Kontrahent()).Kontrahent);
      Assert.Same(Z, new EWData(e, new Konfimport(), Z).Zamhead);
      var f = new EWData(e, new Konfimport(), new Fakhead());
      Assert.NotNull(f.Fakhead);
      Assert.Null(f.Zamhead);
    }
  }
}
