using ZalleVia.DB;

namespace ZalleVia
{
  public static partial class Utils
  {
  }
}
