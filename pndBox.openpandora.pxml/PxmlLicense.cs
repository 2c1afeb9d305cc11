/*
 * Holds a license's name together with links to its text and to its source code, typed as anyURI.
 */
using System.Xml;
using System.Xml.Serialization;

namespace pndBox.openpandora.pxml
{
    public class PxmlLicense
    {
        [XmlAttribute("name")]
        public string Name { get; set; }


        [XmlAttribute(AttributeName = "url", DataType = "anyURI")]
        public string Url { get; set; }

        [XmlAttribute(AttributeName = "sourcecodeurl", DataType = "anyURI")]
        public string SourcecodeUrl { get; set; }
    }
}
