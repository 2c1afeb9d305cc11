/*
 * Describes how to launch an application: the command, its arguments, the start directory,
 * background and standalone flags, and the X11 mode, all stored as attributes.
 */
using System.Xml;
using System.Xml.Serialization;

namespace pndBox.openpandora.pxml
{
    public class PxmlExecute
    {
        [XmlAttribute(AttributeName = "command", DataType = "token")]
        public string Command { get; set; }

        [XmlAttribute(AttributeName = "arguments", DataType = "token")]
        public string Arguments { get; set; }


        /// <summary>
        /// Being a value type, this is always written, so output contains background="false" even
        /// when the input had no such attribute.
        /// </summary>
        [XmlAttribute(AttributeName = "background")]
        public bool Background { get; set; }

        [XmlAttribute(AttributeName = "startdir", DataType = "normalizedString")]
        public string Startdir { get; set; }

	    // For X11 applications, whether or not a mini-window manager should be used
        [XmlAttribute(AttributeName = "standalone")]
        public bool Standalone { get; set; }


        /// <summary>
        /// Written using the enum member names. An absent attribute leaves the first member,
        /// ignore.
        /// </summary>
        [XmlAttribute("x11")]
        public x11Parameter x11 { get; set; }
    }
}
