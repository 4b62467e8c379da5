/*
 * Writes log messages to the console: levels 0 and 1 go to standard output, levels 2 and 3 to
 * standard error, and anything below the configured threshold is dropped. Error, Warning, Info and
 * Debug forward to Log with fixed levels 3, 2, 1 and 0, passing caller details that Log accepts
 * but does not print. Warnings and errors also set the process exit code.
 */
using ZalleVia.Interfaces;
using System;
using System.Runtime.CompilerServices;

namespace ZalleVia {
    public class ConsoleLogger : ILogger {
        public int LogLevel { get; set; }

        public void Log(object sender, string message = "", int logLevel = 1,
            [CallerLineNumber] int line = -1, [CallerFilePath] string path = null, [CallerMemberName] string name = null)
        {
            // Lower numbers are more verbose: with LogLevel 2, Debug (0) and Info (1) are dropped
            // while Warning and Error pass.
            if (LogLevel > logLevel)
            {
                return;
            }

            switch (logLevel)
            {
                case 0:
                case 1:
                    Console.Out.WriteLineAsync(message);
                    break;

                case 2:
                    // A warning sets exit code 3 only when the code is still 0, so an earlier
                    // error's 1 is kept; an error always overwrites it with 1.
                    Environment.ExitCode = Environment.ExitCode == 0 ? 3 : Environment.ExitCode;
                    Console.Error.WriteLineAsync(message);
                    break;

                case 3:
                    Environment.ExitCode = 1;
                    Console.Error.WriteLineAsync(message);
                    break;

                // Levels outside 0 to 3 that pass the threshold produce no output.
                default: break;
            }
        }

        public void SetLogLevel(int logLevel)
        {
            LogLevel = logLevel;
        }

        public void Error(string message = "", 
            [CallerLineNumber] int line = -1, [CallerFilePath] string path = null, [CallerMemberName] string name = null)
        {
            Log(null, message, 3, line, path, name);
        }

        public void Warning(string message = "",
            [CallerLineNumber] int line = -1, [CallerFilePath] string path = null, [CallerMemberName] string name = null)
        {
            Log(null, message, 2, line, path, name);
        }

        public void Info(string message = "",
            [CallerLineNumber] int line = -1, [CallerFilePath] string path = null, [CallerMemberName] string name = null)
        {
            Log(null, message, 1, line, path, name);
        }

        public void Debug(string message = "",
            [CallerLineNumber] int line = -1, [CallerFilePath] string path = null, [CallerMemberName] string name = null)
        {
            Log(null, message, 0, line, path, name);
        }

        public void InfoOrError(string message = "", bool error = false,
            [CallerLineNumber] int line = -1, [CallerFilePath] string path = null, [CallerMemberName] string name = null)
        {
            if (error)
            {
                Error(message, line, path, name);
            }
            else
            {
                Info(message, line, path, name);
            }
        }

        void ILogger.LogException(Exception e, string prefix)
        {
            // With prefix "Load" this gives "Load: IOException " plus the message; a blank prefix
            // drops the colon, and only the first inner exception is written, in full.
            Error((string.IsNullOrWhiteSpace(prefix) ? "" : prefix + ": ") + e.GetType().Name + " " + e.Message);
            if (e.InnerException != null)
            {
                Error($" - {e.InnerException}");
            }
        }
    }
}
