/*
 * Holds the version parts as attribute strings, with no numeric check, plus a release type from an
 * enum. When the type attribute is absent, it defaults to none, the first member.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Text;

namespace pndBox.openpandora.pxml
{
    public class PxmlVersion
    {
        [XmlAttribute(AttributeName = "major")]
        public string Major { get; set; }

        [XmlAttribute(AttributeName = "minor")]
        public string Minor { get; set; }

        [XmlAttribute(AttributeName = "release")]
        public string Release { get; set; }

        [XmlAttribute(AttributeName = "build")]
        public string Build { get; set; }

        [XmlAttribute(AttributeName = "type")]
        public PxmlReleaseTypes Type { get; set; }

        /// <summary>
        /// Joins all five parts with underscores. For example, Major "1", Minor "2", Release "0",
        /// Build "3" and Type beta give "1_2_0_3_beta". A null part adds nothing, so a missing
        /// Build gives "1_2_0__beta".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(Major);
            sb.Append("_");
            sb.Append(Minor);
            sb.Append("_");
            sb.Append(Release);
            sb.Append("_");
            sb.Append(Build);
            sb.Append("_");
            sb.Append(Type);
            return sb.ToString();
        }
    }
}
