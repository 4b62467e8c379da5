/*
 * Text helpers for Polish addresses, plural forms, and consuming a string piece by piece. FetchStr
 * removes the leading token up to a separator from a ref buffer and returns it. FetchStr2 reads
 * that token from a copy without consuming it. FetchWords combines the two to take whole words up
 * to a length limit. CombinePathFileAlias joins a folder and a file name.
 */
using System;

namespace ZalleVia
{
  public static partial class Utils
  {
    public static class String
    {
      public static string FormatAdres(string adres, string dom, string mieszkanie)
      {
        // With both numbers this gives "Main 5/3". With only one number, that number follows the
        // street after a space, and Trim removes spaces left by empty parts.
        if (!string.IsNullOrWhiteSpace(dom) && !string.IsNullOrWhiteSpace(mieszkanie))
          return (adres + " " + dom + "/" + mieszkanie).Trim();

        if (string.IsNullOrWhiteSpace(dom))
          return (adres + " " + mieszkanie).Trim();

        return (adres + " " + dom).Trim();
      }

      public static string Odmien(int aIle, string aWersja1, string aWersja234 = "", string aWersja5 = "", bool aDolacz = true)
      {
        string wynik = aDolacz ? $"{aIle} " : "";

        // Missing forms fall back in a chain: the 2–4 form falls back to the singular, and the 5+
        // form falls back to the 2–4 form.
        aWersja234 = string.IsNullOrWhiteSpace(aWersja234) ? aWersja1 : aWersja234;
        aWersja5 = string.IsNullOrWhiteSpace(aWersja5) ? aWersja234 : aWersja5;

        aIle = Math.Abs(aIle); // reszta z dzielenia liczby ujemnej byłaby ujemna
        if (aIle == 1)
        {
          wynik += aWersja1;
          return wynik;
        }
        // Endings 2–4, except 12–14, take the second form. For example, 22 gives aWersja234, while
        // 12 and 0 give aWersja5.
        if (((aIle % 10) == 2 || (aIle % 10) == 3 || (aIle % 10) == 4) &&
            (aIle % 100) != 12 && (aIle % 100) != 13 && (aIle % 100) != 14)
        {
          wynik += aWersja234;
          return wynik;
        }
        wynik += aWersja5;
        return wynik;
      }

      public static string FetchStr(ref string aStr, string aSeparator)
      {
        if (string.IsNullOrEmpty(aStr))
        {
          return "";
        }

        string res = aStr;

        if (string.IsNullOrEmpty(aSeparator))
        {
          aStr = "";
          return res;
        }

        int sepPos = aStr.IndexOf(aSeparator);
        if (sepPos == -1)
        {
          aStr = "";
          return res;
        }

        // For example, "a;b;c" with ";" returns "a" and leaves "b;c" in aStr. Without a separator
        // match, the whole buffer is returned and aStr is emptied.
        res = aStr.Left(sepPos);
        aStr = aStr.Remove(0, sepPos + aSeparator.Length);

        return res;
      }

      public static string FetchStr2(string aStr, string aSeparator)
      {
        // aStr is passed by value, so the caller's string is unchanged. FetchWords uses this to
        // look at the next token without consuming it.
        return FetchStr(ref aStr, aSeparator);
      }

      /// <summary>
      /// Takes whole words joined by the separator while the result stays within aMaxLength;
      /// a first word that is too long is cut at aMaxLength.
      /// </summary>
      public static string FetchWords(ref string aStr, int aMaxLength, string aSeparator)
      {
        string wynik = "";

        // jeżeli nic w wejściowym buforze to koniec
        if (string.IsNullOrEmpty(aStr))
        {
          return wynik;
        }

        // jeżeli string mniejszy to całkowite uzycie
        if (aStr.Length < aMaxLength)
        {
          // Only a string strictly shorter than aMaxLength is taken whole. One of exactly
          // aMaxLength goes on to word splitting.
          wynik = aStr;
          aStr = "";
          return wynik;
        }

        // jeżeli nie określono spearatora to ucinanie po MaxLen
        if (string.IsNullOrEmpty(aSeparator))
        {
          wynik = aStr.Left(aMaxLength);
          aStr = aStr.Delete(0, aMaxLength);
          return wynik;
        }

        // pierwsze słowo jest większe niż max
        wynik = FetchStr2(aStr, aSeparator);
        if (wynik.Length > aMaxLength)
        {
          // A first word longer than the limit is cut at aMaxLength, and the rest, including the
          // remainder of that word, stays in aStr.
          wynik = aStr.Left(aMaxLength);
          aStr = aStr.Remove(0, aMaxLength);
          return wynik;
        }

        // budowanie wyniku
        wynik = FetchStr(ref aStr, aSeparator);
        // A result may be exactly aMaxLength long.
        while (!string.IsNullOrWhiteSpace(aStr) && (wynik + aSeparator + FetchStr2(aStr, aSeparator)).Length <= aMaxLength)
        {
          // Adds the next word only while the joined length stays within the limit. For example,
          // "ab cd ef" with limit 5 and " " returns "ab cd" and leaves "ef".
          wynik = wynik + aSeparator + FetchStr(ref aStr, aSeparator);
        }

        return wynik;
      }

      // --------------
      // plik
      // --------------

      public static string CombinePathFileAlias(string path, string file)
      {
        if (string.IsNullOrWhiteSpace(path) || string.IsNullOrWhiteSpace(file))
        {
          // If either part is blank, the parts are trimmed and concatenated with no backslash
          // added. A null part counts as empty.
          return path?.Trim() + file?.Trim();
        }

        return Utils.IO.IncludeTrailingBackslash(path) + file.Trim();
      }
    }
  }
}
