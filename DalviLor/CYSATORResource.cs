using System;
using System.Xml;
using System.Xml.XPath;
using System.Globalization;

namespace DalviLor
{
	/// <summary>
	/// Wrap class for  the XML document entity CYSATORResource which describes all the resources of a manufacturers price list. 
	/// The element is defined in the XML Schema file CYSATORResourceBase.xsd.
	/// </summary>
	public class CYSATORResource : TalnoRo
	{
		private const string NS_RESOURCEBASE	= "urn:CYSATOR3resourceBASE";
		private const string NS_PREFIX			= "resource"; 
		private const string TAG_ATHRESOURCE	= "CYSATORResource"; 
		private const string TAG_RESOURCE		= "Resource";
		private const string TAG_ATHOVCOLUMN	= "CYSATOROverheadsColumn"; 
		private const string NS_OVCOLUMNBASE	= "urn:CYSATOR3overheadsColumnBASE";
    
		private XmlNode m_xmlParentNode;

		public XmlNode CYSATORResourceXmlElement
		{
			get { return m_xmlObj;}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public CYSATORResource() : base()
		{
		}
		
		/// <summary>
		/// Create the 'CYSATORResource' valid XML document.
		/// </summary>
		/// <returns>true upon success, false otherwise</returns>
		public override bool Create()
		{
			try
			{
				if(base.Create())
				{					
					XmlElement xmlElement = m_xmlDoc.CreateElement(NS_PREFIX,TAG_ATHRESOURCE,NS_RESOURCEBASE);
					m_xmlDoc.AppendChild(xmlElement);
					return true;
				}	
				else
					return false;
			}
			catch (Exception e)
			{
				m_strLastError = e.Message;
				return false;
			}
			
		}
		/// <summary>
		/// Create the 'CYSATORResource' as child of an excisting XML document.
		/// </summary>
		/// <param name="parentDoc">The parent document that should contain the CYSATORResource element.</param>
		/// <param name="parentNode">The parent node that should contain the CYSATORResource element.</param>
		/// <returns>true upon success, false otherwise</returns>
		public bool Create(XmlDocument parentDoc, XmlNode parentNode)
		{
			try
			{
				m_xmlDoc = parentDoc;
				m_xmlParentNode = parentNode;
				XmlElement xmlElement = m_xmlDoc.CreateElement(NS_PREFIX,TAG_ATHRESOURCE,NS_RESOURCEBASE);
				// The new element is appended to parentNode, and m_xmlObj points at it, so later
				// Put, Get and count calls work inside that subtree.
				m_xmlObj = m_xmlParentNode.AppendChild(xmlElement);
				return true;
			}
			catch (Exception e)
			{
				m_strLastError = e.Message;
				return false;
			}
		}
		/// <summary>
		/// Create the 'CYSATORResource' as child of an excisting XML document.
		/// </summary>
		/// <param name="parentDoc">The parent document that should contain the CYSATORResource element.</param>
		/// <returns>true upon success, false otherwise</returns>
		public bool Create(XmlDocument parentDoc)
		{
			try
			{
				m_xmlDoc = parentDoc;
				XmlElement xmlElement = m_xmlDoc.CreateElement(NS_PREFIX,TAG_ATHRESOURCE,NS_RESOURCEBASE);
				m_xmlParentNode = m_xmlDoc.DocumentElement;
				m_xmlObj = m_xmlParentNode.AppendChild(xmlElement);
				return true;
			}
			catch (Exception e)
			{
				m_strLastError = e.Message;
				return false;
			}
		}
		/// <summary>
		/// Create the 'CYSATORResource' as child of an excisting XML document.
		/// </summary>
		/// <returns>true upon success, false otherwise</returns>
		public bool Create(XmlNode cysatorRes)
		{
			try
			{
				if (cysatorRes == null)
					return false;
				else
				{
					// The node's own document is kept, so resources got from it can be changed.
					m_xmlDoc = cysatorRes.OwnerDocument;
					m_xmlObj = cysatorRes;
					return true;
				}
			}
			catch (Exception e)
			{
				m_strLastError = e.Message;
				return false;
			}
		}
		/// <summary>
		///  Load an XML resource file and check against Schema.
		/// </summary>
		/// <param name="strFileNameXML">The xml resource file or doc.</param>
		/// <param name="strFileNameXSD">The xml schema file or doc.</param>
		/// <returns>true upon success, false otherwise.</returns>
		public bool Load(string strFileNameXML, string strFileNameXSD)
		{
			XmlValidatingReader m_validator = null;
			try
			{ 
				m_validator = new XmlValidatingReader(new XmlTextReader(strFileNameXML));
				m_validator.ValidationType 	    = ValidationType.Schema;
				m_validator.XmlResolver 		= null;
				
				// Set the validator Reader to recognize namespaces, then add the source schema with
				// the namespace URI.
				m_validator.Namespaces 			= true;
				m_validator.Schemas.Add(GetNamespace(strFileNameXML), strFileNameXSD);

				// Read the XML document from the stream, resolving any namespaces if necessary.
				while (m_validator.Read());

				return Load(strFileNameXML);
			}
			catch(Exception e)
			{
                m_strLastError = e.Message;
                return false;
			}
			finally
			{
				if (m_validator != null) m_validator.Close();
			}
		}
		/// <summary>
		/// Modify a resource in the Resource collection.
		/// </summary>
		/// <param name="nIdx">The index of the Resource.</param>
		/// <param name="resource">The new Resource that should update the CYSATORResource document.</param>
		/// <returns>true upon success, false otherwise</returns>		
		public bool ModifyResource(int nIdx,Resource resource)
		{
			try
			{
				// nIdx counts the Resource children of the wrapped element, or of the root when
				// there is none. An index past the end gives null, and the new node is appended.
				XmlNode parent    = m_xmlObj ?? m_xmlDoc.DocumentElement;
				XmlNode nodeAfter = parent.SelectNodes(TAG_RESOURCE).Item(nIdx);
				XmlNode newNode   = resource.ResourceXmlElement;
				// The new node takes the place of the indexed one.
				if (nodeAfter != null) parent.ReplaceChild(newNode, nodeAfter);
				else parent.AppendChild(newNode);
				return true;
			}
			catch (Exception e)
			{
				m_strLastError = e.Message;
				return false;
			}
		}
		/// <summary>
		/// Add a Resource to the CYSATORResource xml document.
		/// </summary>
		/// <param name="resource">The resource to add.</param>
		/// <returns>true upon success, false otherwise.</returns>
		public bool PutResource(Resource resource)
		{
			try
			{
				// With no wrapped node, the resource goes under the document root; otherwise it
				// goes under the wrapped CYSATORResource element.
				if (m_xmlObj == null)
					m_xmlDoc.DocumentElement.AppendChild(resource.ResourceXmlElement);
				else
					 m_xmlObj.AppendChild(resource.ResourceXmlElement);
				
				return true;
			}
			catch (Exception e)
			{
				m_strLastError = e.Message;
				return false;
			}
		}
		/// <summary>
		/// Get the number of resource in the CYSATORResource document.
		/// </summary>
		/// <returns>The number of resources.</returns>
		public int ResourceCount()
		{
			try
			{
				if (m_xmlObj == null)
					return m_xmlDoc.DocumentElement.GetElementsByTagName(TAG_RESOURCE).Count;
				else
				{
					XmlElement xmlElement = (XmlElement) m_xmlObj;
					// GetElementsByTagName counts all descendants, so Resource elements nested
					// deeper are counted too.
					return xmlElement.GetElementsByTagName(TAG_RESOURCE).Count;
				}
			}
			catch (Exception e)
			{
				m_strLastError = e.Message;
				// A failure returns 0, the same as an empty collection; m_strLastError is the only
				// way to tell them apart.
				return 0;
			}
		}
		/// <summary>
		/// Get the resource having the given index.
		/// </summary>
		/// <param name="nIdx">The index of the resource.</param>
		/// <returns>The resource or null.</returns>
		public Resource GetResource(int nIdx)
		{
			try
			{
				Resource res = new Resource(m_xmlDoc);
				if (m_xmlObj == null)
					res.ResourceXmlElement = m_xmlDoc.DocumentElement.GetElementsByTagName(TAG_RESOURCE).Item(nIdx);
				else
				{
					XmlElement xmlElement = (XmlElement) m_xmlObj;
					res.ResourceXmlElement = xmlElement.GetElementsByTagName(TAG_RESOURCE).Item(nIdx);
				}
				// Item returns null for an index out of range, and that is turned into a null
				// result instead of an empty wrapper.
				if (res.ResourceXmlElement == null)
					return null;
				// The locator records the index and tag, so the returned Resource can be found
				// again by position.
				res.SetLocator(Locator,nIdx,TAG_RESOURCE);
				return res;
			}
			catch (Exception e)
			{
				m_strLastError = e.Message;
				return null;
			}
		}
		/// <summary>
		/// 1.0 Get the version of the current CYSATORResource xml document.
		/// </summary>
		/// <returns>An double that specify the version of the xml schema used of the current xml document.</returns>
		public override double GetVersion()
		{
			try
			{
				if (m_xmlObj == null)
					return base.GetVersion();
				else
					return Convert.ToDouble(m_xmlObj.Attributes.GetNamedItem(ATT_VERSION).InnerText.Replace(".",CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
			}
			catch(Exception e)
			{
				m_strLastError = e.Message;
				return 0;
			}
		}
		/// <summary>
		/// 1.1 Get the namespace URI of the current CYSATORResource xml document.
		/// </summary>
		/// <returns>A string that specify the namespace URI included in the current xml document.</returns>
		public override string GetNamespaceInfo()
		{
			try
			{
				if (m_xmlObj == null)
					return base.GetNamespaceInfo();
				else
					return m_xmlObj.Attributes.GetNamedItem(ATT_NAMESPACE).InnerText;
			}
			catch(Exception e)
			{
				m_strLastError = e.Message;
				return "";
			}
		}
		/// <summary>
		/// 1.2 Get the vendor name about the current CYSATORResource xml document. The vendor name specify which vendors are valid to use the document.
		/// </summary>
		/// <returns>A string that specify the valid vendors of the current xml document.</returns>
		public override string GetVendor()
		{
			try
			{
				if (m_xmlObj == null)
					return base.GetVendor();
				else
				{
					XmlElement xmlElement = (XmlElement) m_xmlObj;
					// Item(0) is the first vendor element anywhere below the node; when there is
					// none the null access throws and an empty string is returned.
					return xmlElement.GetElementsByTagName(TAG_VENDOR).Item(0).InnerText;	
				}
			}
			catch(Exception e)
			{
				m_strLastError = e.Message;
				return "";
			}
		}
		/// <summary>
		/// 1.3 Get the header about the current CYSATORResource xml document.
		/// </summary>
		/// <returns>A string that specify the header of the current xml document.</returns>
		public override string GetHeader()
		{
			try
			{
				if (m_xmlObj == null)
					return base.GetHeader();
				else
				{
					XmlElement xmlElement = (XmlElement) m_xmlObj;
					return xmlElement.GetElementsByTagName(TAG_HEADER).Item(0).InnerText;	
				}
			}
			catch(Exception e)
			{
				m_strLastError = e.Message;
				return "";
			}
		}
		/// <summary>
		/// 1.4 Get the description about the current CYSATORResource xml document.
		/// </summary>
		/// <returns>A string that specify the description of the current xml document.</returns>
		public override string GetDescriptionInfo()
		{
			try
			{
				if (m_xmlObj == null)
					return base.GetDescriptionInfo();
				else
				{
					XmlElement xmlElement = (XmlElement) m_xmlObj;
					return xmlElement.GetElementsByTagName(TAG_DESCRIPTION).Item(0).InnerText;	
				}
			}
			catch(Exception e)
			{
				m_strLastError = e.Message;
				return "";
			}
		}

        public XmlNode GetNode(string strXPath)
        {
            NodeFindData findData = new NodeFindData();
            // The XPath runs against the wrapped node when one is set, otherwise against the whole
            // document.
            if (m_xmlObj == null)
            	findData.node = m_xmlDoc;
            else
                findData.node = m_xmlObj;
            // These prefixes are bound for the XPath, so expressions must use "resource:" and
            // "ovColumn:" whatever prefixes the document uses.
            findData.strPrefixes = new string[] {NS_PREFIX, "ovColumn"};
            findData.strNamespaces = new string[] { NS_RESOURCEBASE, NS_OVCOLUMNBASE };
            return GetNodeByXPath(findData, strXPath);
        }
    }

}
