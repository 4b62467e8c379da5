/*
 * Top-level example program that reads the -db and -gen switches, builds a Firebird provider from
 * them, and logs the server version and the generator's next value.
 */
using System;
using ZalleVia;
using ZalleVia.DB;
using ZalleVia.Interfaces;

// dotnet run --project example -- -db=zallevia -gen=GEN_ZALLEVIA [-host=localhost] [-user=...] [-pass=...]
ILogger log = new ConsoleLogger();

log.Debug("Przełączniki: " + Utils.Env.Przelaczniki());
if (!Utils.Env.JestPrzelacznik("db") || !Utils.Env.JestPrzelacznik("gen"))
{
  log.Error("Wymagane przełączniki: -db=... -gen=...");
  // ExitCode here is the value that the logger's Error call has already set.
  return Environment.ExitCode;
}

var db = new FbDb
{
  Name = Utils.Env.WartoscPrzelacznika("db"),
  Host = Utils.Env.WartoscPrzelacznika("host", "localhost"),
  User = Utils.Env.WartoscPrzelacznika("user"),
  Pass = Utils.Env.WartoscPrzelacznika("pass"),
  DbName = "example"
};
string gen = Utils.Env.WartoscPrzelacznika("gen");

try
{
  log.Info("Wersja serwera: " + db.GetServerVersion());

  int id = db.GetNextID(gen);
  // GetNextID gives -1 for a name it cannot use.
  if (id < 0)
    log.Error("Nieprawidłowa nazwa generatora: '" + gen + "'");
  else
    log.Info(gen + ": " + id);
}
catch (Exception e)
{
  log.LogException(e, "Błąd");
}

return Environment.ExitCode;
