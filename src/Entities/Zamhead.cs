/*
 * Order header and its category; FKConnector reads these properties by setting name, ignoring
 * case, to build remarks, descriptions and field values, and picks one of the three operators by
 * setting.
 */
namespace ZalleVia.Entities
{
  /// <summary>
  /// Nagłówek zamówienia.
  /// </summary>
  public class Zamhead : DbEntity
  {
    public int Numer { get; set; }
    public string Numerobcy { get; set; } = "";
    public string Numerstr { get; set; } = "";
    public string Numerexx { get; set; } = "";
    public string Uwagi { get; set; } = "";
    public string Opis { get; set; } = "";

    public Kategoria? Kategoria { get; set; }

    public Operator? Operator { get; set; }
    public Operator? OperatorZatw { get; set; }
    public Operator? OperatorAkc { get; set; }
  }

  public class Kategoria : DbEntity
  {
    public string Nazwa { get; set; } = "";
  }
}
