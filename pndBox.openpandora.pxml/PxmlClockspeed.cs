/*
 * Holds the frequency attribute as text, which the serializer treats as the positiveInteger schema
 * type.
 */
using System.Xml;
using System.Xml.Serialization;

namespace pndBox.openpandora.pxml
{
    public class PxmlClockspeed
    {
        [XmlAttribute(AttributeName = "frequency", DataType = "positiveInteger")]
        public string Frequency { get; set; }
    }
}
