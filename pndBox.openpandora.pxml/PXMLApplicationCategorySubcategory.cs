/*
 * Holds one subcategory of a category, read from and written to its name attribute.
 */
using System.Xml;
using System.Xml.Serialization;

namespace pndBox.openpandora.pxml
{
    public class PXMLApplicationCategorySubcategory
    {
        [XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }
    }
}
