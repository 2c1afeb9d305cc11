/*
 * Holds the name, source path and type attributes of an information entry belonging to an
 * application.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace pndBox.openpandora.pxml
{
    public class PxmlInformation
    {
        [XmlAttribute("name")]
        public string Name { get; set; }


        [XmlAttribute(AttributeName = "src", DataType = "normalizedString")]
        public string Source { get; set; }


        [XmlAttribute("type")]
        public string Type { get; set; }
    }
}
