/*
 * Record types that add no members to DbEntity.
 */
namespace ZalleVia.Entities
{
  public class Konfimport : DbEntity
  {
  }

  public class Towar : DbEntity
  {
  }

  public class Kontrahent : DbEntity
  {
  }

  public class Fakhead : DbEntity
  {
  }

  public class Operator : DbEntity
  {
  }
}
