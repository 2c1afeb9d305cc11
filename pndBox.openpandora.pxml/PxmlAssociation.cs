/*
 * Describes one file association of an application: a name, the file type it handles, and the exec
 * attribute, which the CommandLineArguments property holds.
 */
using System.Xml;
using System.Xml.Serialization;

namespace pndBox.openpandora.pxml
{
    public class PxmlAssociation
    {
        [XmlAttribute("name")]
        public string Name { get; set; }


        [XmlAttribute(AttributeName = "filetype", DataType = "token")]
        public string FileType { get; set; }


        [XmlAttribute(AttributeName = "exec", DataType = "token")]
        public string CommandLineArguments { get; set; }
    }
}
