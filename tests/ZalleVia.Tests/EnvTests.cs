/*
 * Runs shell commands through Utils.Env.RunConsoleApp, checking piped stdin and captured output, a
 * false result on a non-zero exit, a timeout that also ends the shell's child, large input written
 * while the program reads, the example program's switch handling, and argument building.
 */
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace ZalleVia.Tests
{
  // RunConsoleApp uruchamia cmd.exe: stubs/ musi być na PATH
  [Collection("GEN_ZALLEVIA")]
  public class EnvTests
  {
    [Fact]
    public void RunConsoleAppPipesStdinAndReportsFailures()
    {
      Assert.True(Utils.Env.RunConsoleApp("tr a-z A-Z", "zażółć", out var output, out _));
      // Only a-z lie in tr's range, so the Polish letters must come back unchanged.
      Assert.Equal("ZAżółć", output);

      Assert.False(Utils.Env.RunConsoleApp("echo brak >&2; exit 2", "", out output, out var error));
      // On exit code 2 the call returns false, and the text written to stderr is asserted to
      // arrive in output.
      Assert.Equal("brak\n", output);

      // po przekroczeniu czasu ginie też proces potomny powłoki
      var marker = Path.Combine(Path.GetTempPath(), "zallevia-timeout");
      File.Delete(marker);
      Assert.False(Utils.Env.RunConsoleApp($"sh -c 'sleep 2; touch {marker}'; true", "", out _, out error, 200));
      Assert.Equal("Przekroczono limit czasu (200 ms).", error);
      // Waiting past the child's sleep shows the marker was never created.
      Thread.Sleep(3000);
      Assert.False(File.Exists(marker));

      // wejście większe niż bufor potoku, program pisze w trakcie czytania
      var input = new string('x', 1 << 20);
      // 1 MiB is more than a pipe buffer holds; the 30 s wait turns a deadlock into a failed
      // assert instead of a hang.
      var cat = Task.Run(() => Utils.Env.RunConsoleApp("cat", input, out var echo, out _) ? echo : null);
      Assert.True(cat.Wait(30000));
      Assert.Equal(input, cat.Result);

      // The command never reads stdin, so the write fails; error starts with the write failure and
      // ends with the command's stderr.
      Utils.Env.RunConsoleApp("echo po >&2", new string('x', 1 << 20), out _, out error);
      Assert.StartsWith("Błąd zapisu do STDIN: ", error);
      Assert.EndsWith("po\n", error);
    }

    // przełączniki czyta proces przykładu (example/Program.cs)
    [Fact]
    public void ExampleReadsSwitches()
    {
      // -dbx is not -db, so the example logs its switches and stops at the required-switch error.
      Assert.False(Utils.Env.RunConsoleApp("dotnet ZalleVia.Example.dll -dbx=zallevia -gen=GEN_ZALLEVIA", "", out var output, out var error));
      Assert.Equal("Przełączniki: -dbx=zallevia -gen=GEN_ZALLEVIA\n", output);
      Assert.Equal("Wymagane przełączniki: -db=... -gen=...\n", error);

      // Upper-case names still match, so switch lookup ignores case.
      Assert.True(Utils.Env.RunConsoleApp("dotnet ZalleVia.Example.dll -DB=zallevia -Gen=GEN_ZALLEVIA", "", out output, out _));
      Assert.Matches(@"Wersja serwera: .*Firebird 3\.0\nGEN_ZALLEVIA: \d+\n$", output);
    }

    [Fact]
    public void BuildArgsQuotesValuesWithSpaces()
    {
      Assert.Equal("-p1=x -p2=\"x y\"", Utils.Env.BuildArgs(("p1", "x"), ("p2", "x y")));
      Assert.Equal("", Utils.Env.BuildArgs());
    }
  }
}
