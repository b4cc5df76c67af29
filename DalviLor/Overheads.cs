/*
 * Wraps one Overheads XML element and reads and writes four numeric children on it. An instance
 * gets its element in one of two ways: a constructor or Create overload builds a detached element
 * in a given document, or Create(XmlNode) wraps an existing node. After that, every Put and Get
 * method works on that element through the inherited m_xmlObj and m_xmlDoc fields. Puts write
 * numbers with a '.' decimal point, and Gets turn '.' back into the current culture's separator
 * before parsing, so values read back under dot and comma cultures alike. Put and Get failures are
 * caught, the message goes into m_strLastError, and the method returns false or 0.0.
 */
using System;
using System.Xml;

namespace DalviLor
{
    /// <summary>
    /// Children are kept in the order CostPerUnit, Quantity, Value, Price; each Put either updates
    /// the existing element or inserts after the last earlier sibling present.
    /// </summary>
    public class Overheads : TalnoRo
    {
        /// <summary>
        /// Extant.PutOverheads and Extant.GetOverheads find or place this element by the same
        /// "Overheads" name.
        /// </summary>
        private const string TAG_OVERHEADS = "Overheads";

        private const string TAG_COSTPERUNIT = "CostPerUnit";
        private const string TAG_QUANTITY = "Quantity";
        private const string TAG_VALUE = "Value";
        private const string TAG_PRICE = "Price";

        /// <summary>
        /// Recorded by the two-argument constructor and Create overload, but the new element is not
        /// appended to it, so the caller must attach OverheadsXmlElement itself.
        /// </summary>
        private XmlNode m_xmlParentNode;

        /// <summary>
        /// Extant.PutOverheads inserts this very node into its own tree, so it must come from the
        /// same XmlDocument; XmlNode.InsertAfter and InsertBefore throw for a node from another
        /// document. The setter does not update m_xmlDoc, so later Puts still create children in
        /// the old document.
        /// </summary>
        public XmlNode OverheadsXmlElement
        {
            get { return m_xmlObj; }
            set { m_xmlObj = value; }
        }
        /// <summary>
        /// Nothing catches here, so a null parentDoc throws from CreateElement.
        /// </summary>
        public Overheads(XmlDocument parentDoc, XmlNode parent)
        {
            m_xmlParentNode = parent;
            m_xmlDoc = parentDoc;
            m_xmlObj = m_xmlDoc.CreateElement(TAG_OVERHEADS);
        }

        public Overheads(XmlDocument parentDoc)
        {
            m_xmlDoc = parentDoc;
            m_xmlObj = m_xmlDoc.CreateElement(TAG_OVERHEADS);
        }

        /// <summary>
        /// Leaves no element, so Create(XmlNode) or Create(XmlDocument, XmlNode) must run first; a
        /// Get before that fails inside its try and returns 0.0.
        /// </summary>
        public Overheads() { }

        /// <summary>
        /// Replaces any element held before with a new detached one; if parentDoc is null the throw
        /// comes after m_xmlDoc and the parent were already assigned.
        /// </summary>
        public bool Create(XmlDocument parentDoc, XmlNode parent)
        {
            try
            {
                m_xmlDoc = parentDoc;
                m_xmlParentNode = parent;
                m_xmlObj = m_xmlDoc.CreateElement(TAG_OVERHEADS);
                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Builds from the stored m_xmlDoc, so a document must have come from a constructor or an
        /// earlier Create.
        /// </summary>
        public override bool Create()
        {
            try
            {
                m_xmlObj = m_xmlDoc.CreateElement(TAG_OVERHEADS);
                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Wraps the node without copying; Extant.GetOverheads relies on this so that edits reach
        /// the original document.
        /// </summary>
        public bool Create(XmlNode overheadsNode)
        {
            try
            {
                // Returns false without setting m_strLastError and keeps the previous element; on
                // an instance from the parameterless constructor the element stays null, which is
                // how Extant.GetOverheads detects a missing child.
                if (overheadsNode == null)
                {
                    return false;
                }

                // Taking the document from the node means the Put methods create children that can
                // be inserted into this node.
                this.m_xmlDoc = overheadsNode.OwnerDocument;
                this.m_xmlObj = overheadsNode;

                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// CostPerUnit always goes first. The value is written with a '.' decimal point regardless
        /// of culture, e.g. 3,75 becomes "3.75".
        /// </summary>
        public bool PutCostPerUnit(double dCostPU)
        {
            try
            {
                XmlElement costPerUnit = m_xmlDoc.CreateElement(TAG_COSTPERUNIT);
                // The default ToString format has no group separators, so the only comma replaced
                // is a decimal one.
                costPerUnit.InnerText = dCostPU.ToString().Replace(',', '.');

                //if a an element has been appended before costPerUnit should exist and costperunin should be replaced
                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    // Only direct children are scanned and the first CostPerUnit found is updated;
                    // any later duplicates stay as they are.
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        if (m_xmlObj.ChildNodes.Item(i).Name == TAG_COSTPERUNIT)
                        {
                            m_xmlObj.ChildNodes.Item(i).InnerText = dCostPU.ToString().Replace(',', '.');
                            return true;
                        }
                    }

                    // The new element goes before the first child of any kind, text or comment
                    // nodes included, so CostPerUnit becomes first.
                    m_xmlObj.InsertBefore(costPerUnit, m_xmlObj.ChildNodes.Item(0));
                }
                else
                    m_xmlObj.AppendChild(costPerUnit);

                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        public bool PutQuantity(double dValue)
        {
            try
            {
                XmlElement quantity = m_xmlDoc.CreateElement(TAG_QUANTITY);
                quantity.InnerText = dValue.ToString().Replace(',', '.');

                //if a an element has been appended before quantity should exist and quantity should be replaced
                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    // The anchor is CostPerUnit; without it Quantity is put in front of all
                    // children.
                    XmlNode xmlCpuChild = null;
                    // A Quantity that already sits in front of CostPerUnit is only updated in
                    // place; the order is restored only when a new element is inserted.
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        switch(m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case TAG_COSTPERUNIT:
                                xmlCpuChild = m_xmlObj.ChildNodes.Item(i);
                                break;
                            case TAG_QUANTITY :
                                m_xmlObj.ChildNodes.Item(i).InnerText = dValue.ToString().Replace(',', '.');
                                return true;
                            default :
                                break;
                        }
                    }

                    // With children [Value] only, there is no anchor and Quantity is inserted
                    // before Value, giving [Quantity, Value].
                    if (xmlCpuChild != null)
                        m_xmlObj.InsertAfter(quantity, xmlCpuChild);
                    else
                        m_xmlObj.InsertBefore(quantity, m_xmlObj.ChildNodes.Item(0));
                }
                else
                    m_xmlObj.AppendChild(quantity);

                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        public bool PutValue(double dValue)
        {
            try
            {
                XmlElement value = m_xmlDoc.CreateElement(TAG_VALUE);
                value.InnerText = dValue.ToString().Replace(',', '.');

                //if a an element has been appended before value should exist and value should be replaced
                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    // The anchor is the last CostPerUnit or Quantity seen, so Value follows
                    // whichever is present.
                    XmlNode xmlChild = null;
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        switch(m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case TAG_COSTPERUNIT:
                            case TAG_QUANTITY:
                                xmlChild = m_xmlObj.ChildNodes.Item(i);
                                break;
                            case TAG_VALUE :
                                m_xmlObj.ChildNodes.Item(i).InnerText = dValue.ToString().Replace(',', '.');
                                return true;
                            default :
                                break;
                        }
                    }

                    // With children [CostPerUnit, Quantity, Price], the anchor is Quantity, so
                    // Value lands between it and Price, giving [CostPerUnit, Quantity, Value,
                    // Price].
                    if (xmlChild != null)
                        m_xmlObj.InsertAfter(value, xmlChild);
                    else
                        m_xmlObj.InsertBefore(value, m_xmlObj.ChildNodes.Item(0));
                }
                else
                    m_xmlObj.AppendChild(value);

                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        public bool PutPrice(double dPrice)
        {
            try
            {
                XmlElement price = m_xmlDoc.CreateElement(TAG_PRICE);
                price.InnerText = dPrice.ToString().Replace(',', '.');

                //if a an element has been appended before price should exist and price will be replaced
                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    // Anchoring on the last of the three earlier tags keeps Price after all of
                    // them, even when some are missing.
                    XmlNode xmlChild = null;
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        switch(m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case TAG_COSTPERUNIT:
                            case TAG_QUANTITY:
                            case TAG_VALUE:
                                xmlChild = m_xmlObj.ChildNodes.Item(i);
                                break;
                            case TAG_PRICE :
                                m_xmlObj.ChildNodes.Item(i).InnerText = dPrice.ToString().Replace(',', '.');
                                return true;
                            default :
                                break;
                        }
                    }

                    // With children [Quantity, Value], Price goes after Value; with only an
                    // unrelated child such as Foo, Price goes before Foo.
                    if (xmlChild != null)
                        m_xmlObj.InsertAfter(price, xmlChild);
                    else
                        m_xmlObj.InsertBefore(price, m_xmlObj.ChildNodes.Item(0));
                }
                else
                    m_xmlObj.AppendChild(price);

                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Converts the stored '.' back to the current culture's separator before parsing; "3.75"
        /// reads as 3.75 under both dot and comma cultures. A missing element returns 0.0.
        /// </summary>
        public double GetCostPerUnit()
        {
            try
            {
                // GetElementsByTagName searches all descendants in document order, and a missing
                // element makes Item(0) null, so the catch turns that into 0.0.
                return Convert.ToDouble(((XmlElement)m_xmlObj).GetElementsByTagName(TAG_COSTPERUNIT).Item(0).InnerText.Replace(".",
                    System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));


            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return 0.0;
            }
        }

        public double GetQuantity()
        {
            try
            {
                // A 0.0 result cannot be told apart from a stored zero, and m_strLastError is not
                // cleared on success, so it shows only the latest failure.
                return Convert.ToDouble(((XmlElement)m_xmlObj).GetElementsByTagName(TAG_QUANTITY).Item(0).InnerText.Replace(".",
                    System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return 0.0;
            }
        }

        public double GetValue()
        {
            try
            {
                return Convert.ToDouble(((XmlElement)m_xmlObj).GetElementsByTagName(TAG_VALUE).Item(0).InnerText.Replace(".",
                    System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return 0.0;
            }
        }

        public double GetPrice()
        {
            try
            {
                return Convert.ToDouble(((XmlElement)m_xmlObj).GetElementsByTagName(TAG_PRICE).Item(0).InnerText.Replace(".",
                    System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return 0.0;
            }
        }

        public XmlNode GetNode(string strXPath)
        {
            // NodeFindData is a struct local, so every field below must be assigned before it is
            // passed on.
            NodeFindData nfd;

            // Falls back to the document root when no element has been created or wrapped.
            if (m_xmlObj == null)
                nfd.node = m_xmlDoc;
            else
                nfd.node = m_xmlObj;


            // An XPath that uses the ovColumn: or resource: prefix resolves through these entries;
            // prefix i binds to namespace i.
            nfd.strPrefixes = new string[2];
            nfd.strPrefixes[0] = "ovColumn";
            nfd.strPrefixes[1] = "resource";

            nfd.strNamespaces = new string[2];
            nfd.strNamespaces[0] = "urn:CYSATOR3overheadsColumnBASE";
            nfd.strNamespaces[1] = "urn:CYSATOR3resourceBASE";

            return this.GetNodeByXPath(nfd, strXPath);
        }


    }
}
