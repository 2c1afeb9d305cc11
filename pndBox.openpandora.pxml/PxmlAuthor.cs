/*
 * Holds an author's name, website and email as attributes of the element that uses it, with the
 * website typed as anyURI.
 */
using System.Xml;
using System.Xml.Serialization;

namespace pndBox.openpandora.pxml
{
    public class PxmlAuthor
    {
        [XmlAttribute("name")]
        public string Name { get; set; }


        [XmlAttribute(AttributeName = "website", DataType = "anyURI")]
        public string Website { get; set; }

        [XmlAttribute("email")]
        public string Email { get; set; }
    }
}
