namespace ZalleVia
{
  public static partial class Utils
  {
  }
}
