/*
 * Lazily yields each element named tableName from an XmlReader, loading one element at a time.
 */
namespace Moor.XmlConversionLibrary.XmlToCsvHelpers
{
    using System.Collections.Generic;
    using System.Xml;
    using System.Xml.Linq;

    public static class Helper
    {
        public static IEnumerable<XElement> StreamElements(this XmlReader reader, string tableName)
        {
            var found = reader.ReadToFollowing(tableName);
            while (found)
            {
                yield return (XElement)XNode.ReadFrom(reader);
                // ReadFrom leaves the reader just past the element, so an adjacent same-named
                // element is checked directly, since ReadToFollowing would skip it.
                found = (reader.NodeType == XmlNodeType.Element && reader.Name == tableName)
                        || reader.ReadToFollowing(tableName);
            }
        }
    }
}
