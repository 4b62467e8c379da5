/*
 * Marks an assembly with a build time parsed from a fixed-format string, and reads it back from a
 * given assembly or, by default, the entry assembly.
 */
using System;
using System.Globalization;
using System.Reflection;

[AttributeUsage(AttributeTargets.Assembly)]
public class BuildDateAttribute : Attribute {
    public BuildDateAttribute(string dateString) {
        // Parsing is exact and culture-invariant, so any string not shaped as four-digit year,
        // then dot-separated two-digit month and day, then hour:minute throws FormatException.
        BuildDate = DateTime.ParseExact(dateString, "yyyy.MM.dd HH:mm", CultureInfo.InvariantCulture);
    }

    public DateTime BuildDate { get; }

    public static DateTime? GetBuildDate(Assembly? assembly = null) {
        assembly ??= Assembly.GetEntryAssembly();

        var attributes = assembly?.GetCustomAttributes(typeof(BuildDateAttribute), false);
        // Returns null when no assembly is available or it lacks the attribute.
        if (attributes is null || attributes.Length < 1) {
            return null;
        }

        return ((BuildDateAttribute)attributes[0]).BuildDate;
    }
}
