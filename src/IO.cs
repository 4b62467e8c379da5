/*
 * File-path helpers: backslash normalisation, replacement of characters that filesystems reject,
 * and readable byte counts.
 */
namespace ZalleVia
{
  public static partial class Utils
  {
    public static class IO
    {
      public static string IncludeTrailingBackslash(string path)
      {
        // Collapses any run of trailing backslashes to one. A null path gives a lone backslash,
        // since null concatenates as empty.
        return path?.TrimEnd('\\') + "\\";
      }

      public static string ReplaceInvalidCharsInFilename(string filename, char rep = '_')
      {
        if (string.IsNullOrEmpty(filename)) return filename;

        // lista znaków niedozwolonych w systemie Windows i niektórych systemach Unix/MacOS
        char[] invalidSet = new[] { '/', '\\', ':', '*', '?', '"', '<', '>', '|', '\t' };

        string tmp = filename;
        
        foreach (char c in invalidSet)
        {
          tmp = tmp.Replace(c, rep);
        }

        return tmp;
      }

      public static string FormatFileSize(long bytes)
      {
        string[] Suffix = { "B", "KB", "MB", "GB", "TB" };

        double size = bytes;
        int n = 0;

        // Divides by 1024 until the size is under 1024 or TB is reached. For example, 1536 gives
        // "1.5 KB", and larger sizes stay in TB.
        while (size >= 1024 && n < Suffix.Length - 1)
        {
          n++;
          size /= 1024;
        }

        // b - bajty, d MB, TB, GB
        return string.Format("{0:0.##} {1}", size, Suffix[n]);
      }
    }
  }
}
