/*
 * Holds an image reference: the path in its src attribute.
 */
using System.Xml;
using System.Xml.Serialization;

namespace pndBox.openpandora.pxml
{
    // Image
    public class PxmlImage
    {
        [XmlAttribute(AttributeName = "src", DataType = "normalizedString")]
        public string Source { get; set; }
    }
}
