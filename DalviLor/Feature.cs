/*
 * Builds and reads a Feature XML element that holds a name in its Name attribute and a value as
 * its text content. The element is made by a constructor or Create overload, or an existing node
 * is wrapped by Create(XmlNode). PutNameAndValue then writes both parts in one call. GetName and
 * GetValue read them back, returning "" on failure with the message kept in m_strLastError.
 */
using System;
using System.Linq;
using System.Xml;

namespace DalviLor
{
    public class Feature : TalnoRo
    {
        private const string TAG_FEATURE = "Feature";
        private const string ATT_NAME = "Name";

        private XmlNode m_xmlParentNode;

        public XmlNode FeatureXmlElement
        {
            get { return m_xmlObj; }
            set { m_xmlObj = value; }
        }
        public Feature(XmlDocument parentDoc, XmlNode parent)
        {
            m_xmlParentNode = parent;
            m_xmlDoc = parentDoc;
            m_xmlObj = m_xmlDoc.CreateElement(TAG_FEATURE);
        }


        public Feature(XmlDocument parentDoc)
        {
            m_xmlDoc = parentDoc;
            m_xmlObj = m_xmlDoc.CreateElement(TAG_FEATURE);
        }

        public Feature() { }

        public bool Create(XmlDocument parentDoc, XmlNode parent)
        {
            try
            {
                m_xmlDoc = parentDoc;
                m_xmlParentNode = parent;
                m_xmlObj = m_xmlDoc.CreateElement(TAG_FEATURE);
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
                m_xmlObj = m_xmlDoc.CreateElement(TAG_FEATURE);
                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Wraps the given node in place and takes its OwnerDocument, so later attributes are
        /// created in the same document. A null node returns false without an error message.
        /// </summary>
        public bool Create(XmlNode featureNode)
        {
            try
            {
                if (featureNode == null)
                {
                    return false;
                }

                this.m_xmlDoc = featureNode.OwnerDocument;
                this.m_xmlObj = featureNode;

                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        public bool PutNameAndValue(string strName, string strValue)
        {
            try
            {
                XmlAttribute xmlName = this.m_xmlDoc.CreateAttribute(ATT_NAME);
                xmlName.InnerText = strName;

                // Append removes any earlier Name attribute of the same name, so calling again
                // leaves one Name.
                this.m_xmlObj.Attributes.Append(xmlName);
                // Setting InnerText replaces all existing child nodes with a single text node.
                m_xmlObj.InnerText = strValue;

                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        public string GetValue()
        {
            try
            {
                // InnerText joins the text of all descendants, so any child elements would have
                // their text merged into the result.
                return m_xmlObj.InnerText;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return "";
            }
        }

        public string GetName()
        {
            try
            {
                return m_xmlObj.Attributes.GetNamedItem(ATT_NAME).InnerText;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return "";
            }
        }

        public XmlNode GetNode(string strXPath)
        {
            NodeFindData nfd;

            if (m_xmlObj == null)
                nfd.node = m_xmlDoc;
            else
                nfd.node = m_xmlObj;


            // Two prefix and namespace pairs are set up, matched by array index, for the XPath
            // given to GetNodeByXPath; before Create, the search starts from the document.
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
