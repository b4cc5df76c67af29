/*
 * Builds and reads a Factors XML element with an Override attribute and three numeric children,
 * Labour, Material and Equipment, kept in that order. The constructors and Create overloads set
 * the document and make or wrap the element. A new element is not attached anywhere, so the caller
 * must append FactorsXmlElement. Each Put overwrites an existing child of its name or inserts a
 * new one at its place in the order, and each Get reads the value back. Numbers are stored with a
 * dot separator under any culture. Failures store the exception message in m_strLastError and
 * return false or 0.0.
 */
using System;
using System.Linq;
using System.Xml;

namespace DalviLor
{
    public class Factors : TalnoRo
    {
        private const string TAG_FACTORS = "Factors";

        private const string ATT_OVERRIDE = "Override";
        private const string TAG_LABOUR = "Labour";
        private const string TAG_MATERIAL = "Material";
        private const string TAG_EQUIPMENT = "Equipment";

        private XmlNode m_xmlParentNode;

        public XmlNode FactorsXmlElement
        {
            get { return m_xmlObj; }
            set { m_xmlObj = value; }
        }
        /// <summary>
        /// Makes the element at once, so Put methods can follow directly; the parent is only
        /// stored, not appended to.
        /// </summary>
        public Factors(XmlDocument parentDoc, XmlNode parent)
        {
            m_xmlParentNode = parent;
            m_xmlDoc = parentDoc;
            m_xmlObj = m_xmlDoc.CreateElement(TAG_FACTORS);
        }

        public Factors(XmlDocument parentDoc)
        {
            m_xmlDoc = parentDoc;
            m_xmlObj = m_xmlDoc.CreateElement(TAG_FACTORS);
        }

        public Factors() { }

        public bool Create(XmlDocument parentDoc, XmlNode parent)
        {
            try
            {
                m_xmlDoc = parentDoc;
                m_xmlParentNode = parent;
                m_xmlObj = m_xmlDoc.CreateElement(TAG_FACTORS);
                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }
        /// <summary>
        /// Wraps an existing node in place; the Put methods write into the node's own document.
        /// </summary>
        public bool Create(XmlNode factorsNode)
        {
            try
            {
                // A null node returns false without setting m_strLastError, so an older message
                // may remain there.
                if (factorsNode == null)
                {
                    return false;
                }

                this.m_xmlDoc = factorsNode.OwnerDocument;
                this.m_xmlObj = factorsNode;

                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        public override bool Create()
        {
            try
            {
                // Needs m_xmlDoc from a constructor or another Create overload; without it the
                // call throws, is caught and returns false.
                m_xmlObj = m_xmlDoc.CreateElement(TAG_FACTORS);
                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        public bool PutOverrde(bool bOverride)
        {
            try
            {
                // Attributes.Append removes an earlier Override attribute of the same name, so
                // repeated calls leave one attribute.
                XmlAttribute att = m_xmlDoc.CreateAttribute(ATT_OVERRIDE);
                // Lowercase text is what GetOverride compares against.
                att.InnerText = bOverride ? "true" : "false";

                m_xmlObj.Attributes.Append(att);

                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        public bool PutLabour(double dFactor)
        {
            try
            {
                XmlElement labour = m_xmlDoc.CreateElement(TAG_LABOUR);
                // A comma from a culture like "1,25" is rewritten as "1.25" so the XML keeps a dot
                // separator.
                labour.InnerText = dFactor.ToString().Replace(',', '.');

                //if a an element has been appended before labour should exist and labour will be replaced
                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    // Only direct children are checked; the first Labour found gets the new text
                    // and the fresh element is discarded.
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        if (m_xmlObj.ChildNodes.Item(i).Name == TAG_LABOUR)
                        {
                            m_xmlObj.ChildNodes.Item(i).InnerText = dFactor.ToString().Replace(',', '.');
                            return true;
                        }
                    }

                    // Labour belongs first, so [Material, Equipment] becomes [Labour, Material,
                    // Equipment].
                    m_xmlObj.InsertBefore(labour, m_xmlObj.ChildNodes.Item(0));
                }
                else
                    m_xmlObj.AppendChild(labour);

                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        public bool PutMaterial(double dFactor)
        {
            try
            {
                XmlElement material = m_xmlDoc.CreateElement(TAG_MATERIAL);
                material.InnerText = dFactor.ToString().Replace(',', '.');

                //if a an element has been appended before material should exist and material will be replaced
                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    // Holds the Labour child if one is seen before an existing Material ends the
                    // search.
                    XmlNode xmlNameChild = null;
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        switch(m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case TAG_LABOUR:
                                xmlNameChild = m_xmlObj.ChildNodes.Item(i);
                                break;
                            case TAG_MATERIAL :
                                m_xmlObj.ChildNodes.Item(i).InnerText = dFactor.ToString().Replace(',', '.');
                                return true;
                            default :
                                break;
                        }
                    }

                    // Material goes right after Labour, or first if there is no Labour, e.g.
                    // [Equipment] becomes [Material, Equipment].
                    if (xmlNameChild != null)
                        m_xmlObj.InsertAfter(material, xmlNameChild);
                    else
                        m_xmlObj.InsertBefore(material, m_xmlObj.ChildNodes.Item(0));
                }
                else
                    m_xmlObj.AppendChild(material);

                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        public bool PutEquipment(double dFactor)
        {
            try
            {
                XmlElement equipment = m_xmlDoc.CreateElement(TAG_EQUIPMENT);
                equipment.InnerText = dFactor.ToString().Replace(',', '.');

                //if a an element has been appended before equipment should exist and equipment will be replaced
                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    XmlNode xmlChild = null;
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        switch(m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case TAG_LABOUR:
                            case TAG_MATERIAL:
                                // xmlChild ends as whichever of Labour or Material came last, so
                                // Equipment lands after both.
                                xmlChild = m_xmlObj.ChildNodes.Item(i);
                                break;
                            case TAG_EQUIPMENT :
                                m_xmlObj.ChildNodes.Item(i).InnerText = dFactor.ToString().Replace(',', '.');
                                return true;
                            default :
                                break;
                        }
                    }

                    // Without Labour or Material among the children, Equipment is inserted first,
                    // ahead of any other child.
                    if (xmlChild != null)
                        m_xmlObj.InsertAfter(equipment, xmlChild);
                    else
                        m_xmlObj.InsertBefore(equipment, m_xmlObj.ChildNodes.Item(0));
                }
                else
                    m_xmlObj.AppendChild(equipment);

                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        public bool GetOverride()
        {
            try
            {
                // The comparison is exact and case-sensitive: "True" reads as false, and a missing
                // attribute also gives false through the catch, the same as a stored "false".
                return (m_xmlObj.Attributes.GetNamedItem(ATT_OVERRIDE).InnerText == "true" ? true : false);
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        public double GetLabour()
        {
            try
            {
                // The stored dot is swapped for the current culture's separator before parsing, so
                // "0.75" reads as 0.75 under dot or comma cultures. A missing Labour anywhere
                // among descendants gives 0.0.
                return Convert.ToDouble(((XmlElement)m_xmlObj).GetElementsByTagName(TAG_LABOUR).Item(0).InnerText.Replace(".",
                    System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));


            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return 0.0;
            }
        }

        public double GetMaterial()
        {
            try
            {
                // Works as GetLabour does; a missing or unparsable Material gives 0.0, the same as
                // a stored zero.
                return Convert.ToDouble(((XmlElement)m_xmlObj).GetElementsByTagName(TAG_MATERIAL).Item(0).InnerText.Replace(".",
                    System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return 0.0;
            }
        }

        public double GetEquipment()
        {
            try
            {
                // Works as GetLabour does; a missing or unparsable Equipment gives 0.0.
                return Convert.ToDouble(((XmlElement)m_xmlObj).GetElementsByTagName(TAG_EQUIPMENT).Item(0).InnerText.Replace(".",
                    System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return 0.0;
            }
        }


    }
}
