using System;
using System.Text;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Diagnostics;

namespace ZalleVia
{
  public static partial class Utils
  {
    public static class Env
    {
      /// <summary>zwraca listę wszystkich przełączników w postaci 'p1 p2=x p3'</summary>
      public static string Przelaczniki()
      {
        string wynik = "";
        string[] args = Environment.GetCommandLineArgs();
        if (args.Length > 0)
        {
          for (var i = 1; i < args.Length; i++)
          {
            // pomijamy pierwszy argument, który zawsze jest ścieżką do binarki programu
            wynik += args[i] + " ";
          }
        }
        return wynik.Trim(); // usuwa ostatnią spację, jeżeli wystąpi
      }

      /// <summary>
      /// Matches "-name" or "-name=value" case-insensitively; other prefixes such as '/' are not
      /// recognised.
      /// </summary>
      public static bool JestPrzelacznik(string name)
      {
        string[] args = Environment.GetCommandLineArgs();
        if (args.Length > 0)
        {
          for (var i = 1; i < args.Length; i++)
          {
            // sprawdza zarówno flagi boolowskie (-p1), jak i z wartością (-p1=x) (case insensitive)
            if (args[i].ToLower().Equals("-" + name.ToLower()) ||
                args[i].ToLower().StartsWith("-" + name.ToLower() + "="))
            {
              return true;
            }
          }
        }
        return false;
      }

      public static string WartoscPrzelacznika(string name, string def = "")
      {
        string[] args = Environment.GetCommandLineArgs();
        if (args.Length > 0)
        {
          for (var i = 1; i < args.Length; i++)
          {
            if (args[i].ToLower().StartsWith("-" + name.ToLower() + "="))
            {
              // wyciągamy fragment po znaku "="
              string val = args[i].Substring(args[i].IndexOf("=") + 1);
              
              // usuwamy ewentualne cudzysłowy wokół ścieżek, jeśli system operacyjny je przekazał
              if (val.StartsWith("\"") && val.EndsWith("\""))
                val = val.Substring(1, val.Length - 2);
              
              return val.Trim();
            }
          }
        }
        return def; // brak przełącznika to zwracamy przekazaną wartość domyślną
      }

      /// <summary>
      /// function BuildArgs('p1'), function BuildArgs('p2', 'x y')
      /// generuje string np. '-p1 -p2="x y"'
      /// </summary>
      public static string BuildArgs(params (string name, string val)[] args)
      {
        if (args.Length == 0) return string.Empty;
        
        var sb = new StringBuilder();

        foreach (var (_name, _val) in args)
        {
          // jeżeli wartość zawiera spacje, ujmujemy ją w cudzysłowy
          if (_val.Contains(" "))
            sb.Append($"-{_name}=\"{_val}\" ");
          else
            sb.Append($"-{_name}={_val} ");
        }

        return sb.ToString().Trim(); // usuwamy ostatnią spację wynikową
      }

      /// <summary>
      /// Uruchamia narzędzie konsolowe z argumentami i z możliwością wprowadzenia STDIN
      /// opakowanie w cmd /c umożliwia np. używanie przekierowywaniu strumieni, etc.
      /// </summary>
      public static bool RunConsoleApp(string cmd, string input, out string output, out string error, int timeout = -1)
      {
        byte[]? bInput = string.IsNullOrEmpty(input) ? null : Encoding.UTF8.GetBytes(input);

        bool ok = RunConsoleApp(cmd, bInput, out byte[] bOutput, out byte[] bError, timeout);

        output = Encoding.UTF8.GetString(bOutput);
        error = Encoding.UTF8.GetString(bError);

        if (!ok && string.IsNullOrEmpty(output) && !string.IsNullOrEmpty(error))
        {   // sztuczny wynik - przy braku STDOUT zwracamy treść STDERR
          output = error;
        }

        return ok;
      }

      /// <summary>
      /// Uruchamia proces w sposób bezpieczny
      /// </summary>
      public static bool RunConsoleApp(string cmd, byte[]? input, out byte[] output, out byte[] error, int timeout = -1)
      {
        if (timeout == 0) timeout = -1;

        output = Array.Empty<byte>();
        error = Array.Empty<byte>();

        var psi = new ProcessStartInfo
        {
          FileName = "cmd.exe",
          Arguments = "/c \"" + cmd + "\"",
          UseShellExecute = false,
          CreateNoWindow = true,
          RedirectStandardInput = true,
          RedirectStandardOutput = true,
          RedirectStandardError = true,
          WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
        };

        try
        {
          using var process = new Process { StartInfo = psi };

          if (!process.Start())
          {
            error = Encoding.UTF8.GetBytes("Nie udało się uruchomić procesu systemowego.");
            return false;
          }

          // zmienne do asynchronicznego czytania (trzeba je odczytywać już w trakcie zapisu STDIN, bo potok się zapcha)
          using var msOut = new MemoryStream();

          // 1. asynchroniczne kopiowanie strumieni
          using var msErr = new MemoryStream();
          
          // pobieramy standardowe wyjście (STDOUT)
          var taskOut = Task.Run(() => process.StandardOutput.BaseStream.CopyTo(msOut));
          
          // odczyt strumienia błędów (STDERR)
          var taskErr = Task.Run(() => process.StandardError.BaseStream.CopyTo(msErr));

          // 2. obsługa wejścia (STDIN)
          if (input != null && input.Length > 0)
          {
            try
            {
              process.StandardInput.BaseStream.Write(input, 0, input.Length);
              process.StandardInput.BaseStream.Flush();
              // Closing STDIN signals end of input so programs reading until EOF can finish.
              process.StandardInput.BaseStream.Close();
            }
            catch (Exception ex)
            {
              error = Encoding.UTF8.GetBytes($"Błąd zapisu do STDIN: {ex.Message}");
              // kontynuujemy, aby spróbować odczytać wynik, bo program może coś zwrócić mimo błędu wejścia
            }
          }
          else
          {
            // Closed even without input so a program waiting on STDIN does not hang.
            process.StandardInput.Close();
          }

          // 3. oczekiwanie na zakończenie procesu
          bool exited = process.WaitForExit(timeout);

          if (exited)
          {
            // poczekaj maksymalnie 2 sekundy na opróżnienie pozostałych buforów
            Task.WaitAll(new[] { taskOut, taskErr }, 2000);
            
            // A STDIN write error stored earlier is kept ahead of the STDERR contents.
            output = msOut.ToArray();
            error = error.Concat(msErr.ToArray()).ToArray();

            // 0 to sukces w większości narzędzi konsolowych (np. LibreOffice, 7z)
            return process.ExitCode == 0;
          }
          else
          {
            // przekroczono czas - zabijamy proces wraz z potomnymi (cmd.exe uruchamia właściwe narzędzie)
            try { process.Kill(true); } catch { }
            // On timeout any output already read is discarded.
            error = Encoding.UTF8.GetBytes($"Przekroczono limit czasu ({timeout} ms).");
            return false;
          }
        }
        catch (Exception ex)
        {
          error = Encoding.UTF8.GetBytes($"Wyjątek krytyczny: {ex.Message}");
          return false;
        }
      }
    }
  }
}
