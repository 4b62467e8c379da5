/*
 * Times code with one shared static stopwatch, so overlapping measurements reset each other.
 */
using System.Diagnostics;

public static class Stoper {
    private static readonly Stopwatch _sw = new();

    public static void Start() {
        _sw.Restart();
    }

    public static long ElapsedMs(bool stop = false) {
        long elapsed = _sw.ElapsedMilliseconds;

        if (stop) {
            _sw.Stop();
        }

        return elapsed;
    }

    public static string Stop() {
        _sw.Stop();
        // Below one second reports milliseconds; otherwise truncated whole seconds, so 1999 ms
        // gives "[1 s]".
        if (_sw.ElapsedMilliseconds < 1000) {
            return $"[{_sw.ElapsedMilliseconds} ms]";
        }

        return $"[{(long)_sw.Elapsed.TotalSeconds} s]";
    }
}
