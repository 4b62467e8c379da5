using System.Reflection;

namespace ZalleVia.Entities
{
  /// <summary>
  /// Base of the records; properties are read by name ignoring case, so the setting NUMEROBCY
  /// finds Numerobcy.
  /// </summary>
  public abstract class DbEntity
  {
    private PropertyInfo? Property(string name)
    {
      return GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
    }

    public bool HasProperty(string name)
    {
      return Property(name) != null;
    }

    public object? this[string name] => Property(name)?.GetValue(this);
  }
}
