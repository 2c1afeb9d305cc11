/*
 * Holds package-level metadata: an id attribute, plus author, version, titles, descriptions and an
 * icon as child elements. Like the application, the constructor fills every child, so elements
 * missing from the input leave empty objects or lists.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace pndBox.openpandora.pxml
{
    // Package
    public class PxmlPackage
    {
        [XmlAttribute(DataType = "normalizedString", AttributeName = "id")]
        public string id { get; set; }

        public PxmlPackage()
        {
            Icon = new PxmlImage();
            descriptions = new List<PxmlTextElement>();
            titles = new List<PxmlTextElement>();
            Version = new PxmlVersion();
            Author = new PxmlAuthor();
        }
        [XmlElement("author")]
        public PxmlAuthor Author { get; set; }


        [XmlElement("version")]
        public PxmlVersion Version { get; set; }

        /// <summary>
        /// Serialized as a titles wrapper element containing title children; the descriptions list
        /// below works the same way with description children.
        /// </summary>
        [XmlArrayItem("title", IsNullable = false)]
        public List<PxmlTextElement> titles { get; set; }

        [XmlArrayItem("description", IsNullable = false)]
        public List<PxmlTextElement> descriptions { get; set; }


        /// <summary>
        /// If Icon is set to null, the element is left out of the output rather than written as a
        /// nil element.
        /// </summary>
        [XmlElement("icon", IsNullable = false)]
        public PxmlImage Icon { get; set; }
    }
}
