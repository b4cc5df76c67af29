/*
 * Builds and reads an ExtantLME XML element with ID and Type as attributes and Name, Percent and
 * Overheads as child elements, kept in that order. A constructor or a Create overload sets the
 * document and makes the element, or wraps an existing node. Each Put overwrites a child that is
 * already there, or inserts a new one at its place in the order. The Get methods read the values
 * back. Every Put and Get catches exceptions, stores the message in m_strLastError and returns a
 * fallback (false, 0, 0.0, "", LMEType.Other or null) instead of throwing.
 */
using System;
using System.Linq;
using System.Xml;

namespace DalviLor
{
    public class Extant : TalnoRo
    {
        private const string TAG_EXTANT = "ExtantLME";

        private const string ATT_ID = "ID";
        private const string ATT_TYPE = "Type";

        private const string TAG_NAME = "Name";
        private const string TAG_PERCENT = "Percent";
        private const string TAG_OVERHEADS = "Overheads";

        private XmlNode m_xmlParentNode;

        /// <summary>
        /// Exposes the wrapped node itself, so a caller can attach it to a parent; assigning it
        /// changes what every Put and Get works on.
        /// </summary>
        public XmlNode ExtantXmlElement
        {
            get { return m_xmlObj; }
            set { m_xmlObj = value; }
        }

        /// <summary>
        /// CreateElement makes a detached element, so the caller must append ExtantXmlElement
        /// somewhere for it to become part of the document.
        /// </summary>
        public Extant(XmlDocument parentDoc)
        {
            m_xmlDoc = parentDoc;
            m_xmlObj = m_xmlDoc.CreateElement(TAG_EXTANT);
        }


        /// <summary>
        /// Only the document and parent are stored and no element is made, so Create() must run
        /// before any Put or Get; otherwise they fail and return their fallbacks.
        /// </summary>
        public Extant(XmlDocument parentDoc, XmlNode parent)
        {
            m_xmlParentNode = parent;
            m_xmlDoc = parentDoc;
        }

        public Extant() { }

        public bool Create(XmlDocument parentDoc, XmlNode parent)
        {
            try
            {
                m_xmlDoc = parentDoc;
                m_xmlParentNode = parent;
                m_xmlObj = m_xmlDoc.CreateElement(TAG_EXTANT);
                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Needs m_xmlDoc set by a constructor first; after the parameterless constructor the call
        /// throws, is caught and returns false.
        /// </summary>
        public override bool Create()
        {
            try
            {
                m_xmlObj = m_xmlDoc.CreateElement(TAG_EXTANT);
                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Wraps an existing node without copying it, so every Put edits the live document, the
        /// node's own.
        /// </summary>
        public bool Create(XmlNode extantNode)
        {
            try 
	        {
                // A null node returns false without setting m_strLastError, so that field may
                // still hold an older message.
                if (extantNode == null)
                {
                    return false;
                }

                this.m_xmlDoc = extantNode.OwnerDocument;
                this.m_xmlObj = extantNode;
		        
                return true;
	        }
            catch(Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
    }

        public bool PutID(uint nID)
        {
            try
            {
                // Attributes.Append removes an existing attribute of the same name, so calling
                // PutID twice leaves one ID attribute holding the last value.
                XmlAttribute xmlId = m_xmlDoc.CreateAttribute(ATT_ID);
                xmlId.InnerText = nID.ToString();
                m_xmlObj.Attributes.Append(xmlId);

                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        public bool PutType(LMEType lmeType)
        {
            try
            {
                XmlAttribute xmlType = m_xmlDoc.CreateAttribute(ATT_TYPE);

                xmlType.InnerText = ConvertLME2String(lmeType);
                m_xmlObj.Attributes.Append(xmlType);

                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        public bool PutName(string strName)
        {
            try
            {
                XmlElement xmlName = m_xmlDoc.CreateElement(TAG_NAME);
                xmlName.InnerText = strName;

                //if a an element has been appended before name should exist and name will be replaced
                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    // Looks for an existing Name among direct children; the first match gets its
                    // text overwritten and the new element is never used.
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        switch(m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case TAG_NAME :
                                m_xmlObj.ChildNodes.Item(i).InnerText = strName;
                                return true;
                            default :
                                break;
                        }
                    }

                    // Name belongs first, so without one it goes before all children, e.g.
                    // [Percent, Overheads] becomes [Name, Percent, Overheads].
                    m_xmlObj.InsertBefore(xmlName, m_xmlObj.ChildNodes.Item(0));
                }
                else
                    m_xmlObj.AppendChild(xmlName);

                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        public bool PutPercent(double dPercent)
        {
            try
            {
                XmlElement xmlPercent = m_xmlDoc.CreateElement(TAG_PERCENT);
                // double.ToString uses the current culture, so a comma separator is turned into a
                // dot: 12.5 written as "12,5" is stored as "12.5".
                xmlPercent.InnerText = dPercent.ToString().Replace(',', '.');

                //if a an element has been appended before percent should exist and percent will be replaced
                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    XmlNode xmlNameChild = null;
                    // Remembers the last Name child seen; finding an existing Percent overwrites
                    // its text and returns at once.
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        switch(m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case TAG_NAME:
                                xmlNameChild = m_xmlObj.ChildNodes.Item(i);
                                break;
                            case TAG_PERCENT :
                                m_xmlObj.ChildNodes.Item(i).InnerText = dPercent.ToString().Replace(',', '.');
                                return true;
                            default :
                                break;
                        }
                    }

                    // Percent goes right after Name, or first if there is no Name, e.g. [Name,
                    // Overheads] becomes [Name, Percent, Overheads].
                    if (xmlNameChild != null)
                        m_xmlObj.InsertAfter(xmlPercent, xmlNameChild);
                    else
                        m_xmlObj.InsertBefore(xmlPercent, m_xmlObj.ChildNodes.Item(0));
                }
                else
                    m_xmlObj.AppendChild(xmlPercent);

                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Every path reads overheads.OverheadsXmlElement, so a null argument ends in the catch and
        /// returns false.
        /// </summary>
        public bool PutOverheads(Overheads overheads)
        {
            try
            {
                //if a an element has been appended before overheads should exist and overheads will be replaced
                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    XmlNode xmlChild = null;
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        switch(m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case TAG_NAME:
                            case TAG_PERCENT:
                                // xmlChild ends as whichever of Name or Percent came last, so the
                                // new Overheads lands after both when both exist.
                                xmlChild = m_xmlObj.ChildNodes.Item(i);
                                break;
                            case TAG_OVERHEADS:
                                // The existing Overheads node and its attributes stay; only the
                                // inner XML of the given element is copied into it.
                                m_xmlObj.ChildNodes.Item(i).InnerXml = overheads.OverheadsXmlElement.InnerXml;
                                return true;
                            default :
                                break;
                        }
                    }

                    // The given element node itself is inserted, not a copy. It must belong to the
                    // same XmlDocument, since InsertAfter throws otherwise, and it is moved out of
                    // any parent it already had.
                    if (xmlChild != null)
                        m_xmlObj.InsertAfter(overheads.OverheadsXmlElement, xmlChild);
                    else
                        m_xmlObj.InsertBefore(overheads.OverheadsXmlElement, m_xmlObj.ChildNodes.Item(0));
                }
                else
                    m_xmlObj.AppendChild(overheads.OverheadsXmlElement);

                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        public uint GetID()
        {
            try
            {
                // A missing ID makes GetNamedItem return null and the dereference throw. A
                // non-numeric or negative value also throws, so all of these return 0, the same as
                // a stored ID of 0.
                return Convert.ToUInt32(m_xmlObj.Attributes.GetNamedItem(ATT_ID).InnerText);
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return 0;
            }
        }

        public LMEType GetLMEType()
        {
            try
            {
                // A missing Type attribute yields LMEType.Other, the same value as a stored Other.
                return ConvertString2LMEType(m_xmlObj.Attributes.GetNamedItem(ATT_TYPE).InnerText);
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return LMEType.Other;
            }
        }

        public string GetName()
        {
            try
            {
                // GetElementsByTagName searches all descendants in document order, not just direct
                // children.
                return ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_NAME).Item(0).InnerText;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return "";
            }
        }

        public double GetPercent()
        {
            try
            {
                return Convert.ToDouble(((XmlElement)m_xmlObj).GetElementsByTagName(TAG_PERCENT).Item(0).InnerText.Replace(".",
                    System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return 0.0;
            }
        }

        public Overheads GetOverheads()
        {
            try
            {
                Overheads overheads = new Overheads();
                overheads.Create(((XmlElement)m_xmlObj).GetElementsByTagName(TAG_OVERHEADS).Item(0));

                // When no wrapped element results from Create, null is returned, the same as on an
                // exception.
                if (overheads.OverheadsXmlElement == null)
                {
                    return null;
                }

                overheads.SetLocator(this.Locator 
                    , 0, TAG_OVERHEADS);

                return overheads;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return null;
            }
        }

        public XmlNode GetNode(string strXPath)
        {
            NodeFindData nfd;

            if (m_xmlObj == null)
                nfd.node = m_xmlDoc;
            else
                nfd.node = m_xmlObj;


            // The prefix and namespace arrays are filled index by index, so entry 0 of each forms
            // one pair handed to GetNodeByXPath along with the XPath; before Create, the search
            // starts from the document.
            nfd.strPrefixes = new string[1];
            nfd.strPrefixes[0] = "ovColumn";

            nfd.strNamespaces = new string[1];
            nfd.strNamespaces[0] = "urn:CYSATOR3overheadsColumnBASE";

            return this.GetNodeByXPath(nfd, strXPath);
        }

    }
}
