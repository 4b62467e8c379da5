namespace ZalleVia
{
  /// <summary>
  /// Two-way mapping between integer ids and names, with fallbacks for an empty source.
  /// </summary>
  public interface ILookup
  {
    /// <summary>
    /// Pobiera nazwę na podstawie klucza
    /// </summary>
    string Get(int id);

    /// <summary>
    /// Pobiera klucz na podstawie nazwy
    /// </summary>
    int Get(string name);

    /// <summary>
    /// Wartość zwracana, gdy słownik/tabela jest pusta (np. 0, -1, ...)
    /// </summary>
    int FallbackId { get; }

    /// <summary>
    /// Nazwa zwracana, gdy słownik/tabela jest pusta
    /// </summary>
    string FallbackName { get; }
  }

}
