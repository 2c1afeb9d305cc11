/*
 * Describes one category by its name attribute. Its subcategories appear directly as repeated
 * subcategory child elements, with no wrapper element. The constructor starts that list empty.
 */
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace pndBox.openpandora.pxml
{
    public class PxmlCategory
    {
        public PxmlCategory()
        {
            Subcategories = new List<PXMLApplicationCategorySubcategory>();
        }
        [XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }

        [XmlElement("subcategory", Order = 0)]
        public List<PXMLApplicationCategorySubcategory> Subcategories;
    }
}
