namespace ZalleVia.Entities
{
  /// <summary>
  /// Konfiguracja eksportu: ustawienia w liniach NAZWA=wartość.
  /// </summary>
  public class Ekspkonf : DbEntity
  {
    public string Parametry { get; set; } = "";

    public string GetParam(string name, string def)
    {
      return Utils.StringList.ValueNL(Parametry, name, def);
    }

    /// <summary>
    /// Value of the first of the names that is set, else def.
    /// </summary>
    public string GetParamAny(string def, params string[] names)
    {
      foreach (var name in names)
      {
        var val = GetParam(name, "");
        if (!string.IsNullOrEmpty(val))
        {
          return val;
        }
      }
      return def;
    }
  }
}
