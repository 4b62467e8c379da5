/*
 * Checks ConsoleLogger's level filter and exit codes with redirected console streams, the
 * caller-tagged log line format, and reading the build date from the attribute set on this
 * assembly.
 */
using System;
using System.IO;
using Xunit;
using ZalleVia.Interfaces;

[assembly: BuildDate("2024.03.05 14:30")]

namespace ZalleVia.Tests
{
  public class LoggerTests
  {
    [Fact]
    public void ConsoleLoggerFiltersLevelsAndSetsExitCode()
    {
      var (stdout, stderr) = (Console.Out, Console.Error);
      var o = new StringWriter();
      var e = new StringWriter();
      Console.SetOut(o);
      Console.SetError(e);
      try
      {
        ILogger log = new ConsoleLogger();
        // At level 1 Debug is dropped; Info goes to stdout, Warning and Error to stderr.
        log.SetLogLevel(1);
        Environment.ExitCode = 0;
        log.Debug("d");
        log.Info("i");
        log.Warning("w");
        // Warning sets exit code 3 and Error 1, and a later Warning leaves 1 in place.
        Assert.Equal(3, Environment.ExitCode);
        log.Error("e");
        log.Warning("w2");
        Assert.Equal(1, Environment.ExitCode);
        log.LogException(new Exception("zew", new InvalidOperationException("wew")), "Pref");

        Assert.Equal("i\n", o.ToString());
        Assert.StartsWith("w\ne\nw2\nPref: Exception zew\n - System.InvalidOperationException: wew", e.ToString());
      }
      finally
      {
        Console.SetOut(stdout);
        Console.SetError(stderr);
        Environment.ExitCode = 0;
      }
    }

    [Fact]
    public void FormatLogMessageNamesCaller()
    {
      // Only the file name is kept from the path.
      Assert.Matches(@"^\[\d+\] \d{1,2}:\d\d:\d\d\.\d{3} tekst \(Metoda\(\) in Plik\.cs:42\)\r\n$",
        Utils.Log.FormatLogMessage(null, "tekst", 1, 42, "/a/b/Plik.cs", "Metoda"));
    }

    [Fact]
    public void GetBuildDateReadsAttribute()
    {
      Assert.Equal(new DateTime(2024, 3, 5, 14, 30, 0), BuildDateAttribute.GetBuildDate(typeof(LoggerTests).Assembly));
      // An assembly without the attribute gives null.
      Assert.Null(BuildDateAttribute.GetBuildDate(typeof(object).Assembly));
    }
  }
}
