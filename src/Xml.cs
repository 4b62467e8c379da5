/*
 * Wraps XmlSerializer to build a new T from XML text, with character checking turned off so
 * characters XML forbids do not stop reading. Serialize delegates to an extension method on the
 * object.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace ZalleVia
{
  public static partial class Utils
  {
    public static class Xml
    {
      public static T Deserialize<T>(string xml) where T : new()
      {
        var readerSettings = new XmlReaderSettings
        {
          CheckCharacters = false
        };

        var reader = XmlReader.Create(new StringReader(xml), readerSettings);

        XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));

        return (T)xmlSerializer.Deserialize(reader);
      }

      public static string Serialize(object o)
      {
        return o.Serialize();
      }
    }
  }
}
