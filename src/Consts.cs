using System;
using System.Runtime.CompilerServices;
using System.Text;

namespace ZalleVia
{
  public static class Consts
  {
    /// <summary>
    /// Pusta data: dzień zero daty Delphi/OLE.
    /// </summary>
    public static readonly DateTime ZeroDate = new DateTime(1899, 12, 30);

    // Windows-1250 (domyślne kodowanie FbDb i GetString) istnieje w .NET dopiero po rejestracji
    [ModuleInitializer]
    internal static void RegisterCodePages() => Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
  }
}
