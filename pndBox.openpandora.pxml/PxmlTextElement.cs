/*
 * Text in one language, with the lang attribute stored alongside the element's text content.
 */
using System.Xml;
using System.Xml.Serialization;

namespace pndBox.openpandora.pxml
{
    public class PxmlTextElement
    {
        [XmlAttribute("lang")]
        public string Language { get; set; }

        [XmlText()]
        public string Value { get; set; }
    }
}
