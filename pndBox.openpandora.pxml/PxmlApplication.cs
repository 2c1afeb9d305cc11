/*
 * Maps one application element to objects that XmlSerializer reads and writes, with attributes for
 * the id and appdata and child elements for the rest. The constructor gives every child object and
 * list a starting value, so elements missing from the input leave empty objects or empty lists
 * rather than nulls.
 */
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace pndBox.openpandora.pxml
{
    // Application
    public class PxmlApplication
    {
        [XmlAttribute(AttributeName = "id", DataType = "normalizedString")]
        public string Id { get; set; }

        [XmlAttribute(AttributeName = "appdata", DataType = "normalizedString")]
        public string Appdata { get; set; }

        /// <summary>
        /// XmlSerializer runs this constructor before it fills in the members, so any element that
        /// is absent in the XML keeps the empty value set here.
        /// </summary>
        public PxmlApplication()
        {
            Clockspeed = new PxmlClockspeed();
            associations = new List<PxmlAssociation>();
            categories = new List<PxmlCategory>();
            info = new PxmlInformation();
            previewpics = new List<PxmlImage>();
            licenses = new List<PxmlLicense>();
            icon = new PxmlImage();
            descriptions = new List<PxmlTextElement>();
            titles = new List<PxmlTextElement>();
            osversion = new PxmlVersion();
            version = new PxmlVersion();
            author = new PxmlAuthor();
            exec = new PxmlExecute();
        }

        public PxmlExecute exec { get; set; }

        public PxmlAuthor author { get; set; }

        public PxmlVersion version { get; set; }

        public PxmlVersion osversion { get; set; }

        /// <summary>
        /// With no XmlArray attribute, the list becomes a wrapper element named after the property
        /// (titles), and each entry becomes a title child inside it; the other lists below follow
        /// the same pattern with their own item names.
        /// </summary>
        [XmlArrayItem("title", IsNullable = false)]
        public List<PxmlTextElement> titles { get; set; }

        [XmlArrayItem("description", IsNullable = false)]
        public List<PxmlTextElement> descriptions { get; set; }

        public PxmlImage icon { get; set; }

        [XmlArrayItem("license", IsNullable = false)]
        public List<PxmlLicense> licenses { get; set; }

        [XmlArrayItem("pic", IsNullable = false)]
        public List<PxmlImage> previewpics { get; set; }

        public PxmlInformation info { get; set; }


        [XmlArrayItem("category", IsNullable = false)]
        public List<PxmlCategory> categories { get; set; }

        [XmlArrayItem("association", IsNullable = false)]
        public List<PxmlAssociation> associations { get; set; }

        [XmlElement("clockspeed")]
        public PxmlClockspeed Clockspeed { get; set; }

        /// <summary>
        /// Gives the text of the first title, so an application with titles in several languages
        /// shows whichever one came first in the XML.
        /// </summary>
        public override string ToString()
        {
            // An application with an empty titles list yields an empty string instead of failing
            // on the index.
            if (titles.Count > 0) return titles[0].Value;
            else return string.Empty;
        }
    }
}
