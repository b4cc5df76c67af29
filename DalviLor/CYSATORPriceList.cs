using System;
using System.Xml;
using System.Xml.XPath;

namespace DalviLor
{
	/// <summary>
	/// Wrap class for the top root element XML document entity CYSATORPriceList which contains all CYSATORSuppliers and CYSATORResources. 
	/// The element is defined in the XML Schema file CYSATORPriceList3.xsd.
	/// </summary>
	public class CYSATORPriceList :  TalnoRo
	{
		private const string TAG_ATHPRICELIST	= "CYSATORPriceList";
		private const string NS_PRICELISTBASE	= "urn:CYSATOR3priceListBASE";
		private const string NS_PREFIX			= "priceList"; 
		private const string TAG_ATHSUPPLIER	= "CYSATORSupplier"; 
		private const string TAG_ATHRESOURCE	= "CYSATORResource";
		private const string NS_RES_PREFIX  	= "resource"; 
		private const string NS_SUP_PREFIX  	= "supplier"; 
		/// <summary>
		/// Constructor
		/// </summary>
		public CYSATORPriceList() : base()
		{
		}
		/// <summary>
		/// Create the 'CYSATORPriceList' valid XML document.
		/// </summary>
		/// <returns>true upon success, false otherwise</returns>
		public override bool Create()
		{
			try
			{
				if(base.Create())
				{					
					XmlElement xmlElement = m_xmlDoc.CreateElement(NS_PREFIX,TAG_ATHPRICELIST,NS_PRICELISTBASE);
					// The new element becomes the document root; base.Create must leave the
					// document without a root or AppendChild throws.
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
				// The validating pass reads the whole file only to raise on schema errors; the
				// document is then loaded a second time by the single-argument Load.
				m_validator = new XmlValidatingReader(new XmlTextReader(strFileNameXML));
				m_validator.ValidationType 	    = ValidationType.Schema;
				// With no resolver, external entities and referenced schemas are not fetched, so
				// the schema passed in is the only one used.
				m_validator.XmlResolver 		= null;
				
				// Set the validator Reader to recognize namespaces, then add the source schema with
				// the namespace URI.
				m_validator.Namespaces 			= true;
				// The schema is registered under the namespace read from the file itself, so
				// validation applies to whatever namespace the document declares.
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
		/// Add the given cysatorSupplier to the CYSATORPriceList xml document.
		/// </summary>
		/// <param name="cysatorSupplier">The CYSATORSupplier to add.</param>
		/// <returns>true upon success, false otherwise.</returns>
		public bool PutCYSATORSupplier(CYSATORSupplier cysatorSupplier)
		{
			try
			{
				m_xmlObj = m_xmlDoc.DocumentElement;
				// ImportNode gives a deep copy owned by this document; the supplier's own document
				// is left unchanged, and later edits to it do not reach the price list.
				XmlElement xmlElement = (XmlElement) m_xmlDoc.ImportNode(cysatorSupplier.XmlDocument.DocumentElement,true);
				if (m_xmlObj.ChildNodes.Count > 0)
				{
					XmlNode nodeBefore = null;
					// Walking every child, nodeBefore ends at the last vendor, header, description
					// or resource element, so a new supplier goes after all of them, or first when
					// none is present.
					for (int i=0;i<m_xmlObj.ChildNodes.Count;i++)
					{
						switch (m_xmlObj.ChildNodes.Item(i).Name)
						{
							case TAG_VENDOR		:
							case TAG_HEADER		:
							case TAG_DESCRIPTION:
							case NS_RES_PREFIX + ":" + TAG_ATHRESOURCE:
								nodeBefore = m_xmlObj.ChildNodes.Item(i);
								break;
							case NS_SUP_PREFIX + ":" + TAG_ATHSUPPLIER:
								// An existing supplier element is kept in place and only its
								// contents are replaced, so there is at most one supplier section;
								// its own attributes stay as they were.
								m_xmlObj.ChildNodes.Item(i).InnerXml = xmlElement.InnerXml;
								return true;
						}
					}
					if (nodeBefore != null)
						m_xmlObj.InsertAfter(xmlElement,nodeBefore);
					else
						m_xmlObj.InsertBefore(xmlElement,m_xmlObj.ChildNodes.Item(0));
				}
				else
					m_xmlObj.AppendChild(xmlElement);
				return true;
			}
			catch (Exception e)
			{
				m_strLastError = e.Message;
				return false;
			}
		}
		/// <summary>
		/// Add the given cysatorResource to the CYSATORPriceList xml document.
		/// </summary>
		/// <param name="cysatorResource">The CYSATORResource to add.</param>
		/// <returns>true upon success, false otherwise.</returns>
		public bool PutCYSATORResource(CYSATORResource cysatorResource)
		{
			try
			{
				m_xmlObj = m_xmlDoc.DocumentElement;
				XmlElement xmlElement = (XmlElement) m_xmlDoc.ImportNode(cysatorResource.XmlDocument.DocumentElement,true);
				if (m_xmlObj.ChildNodes.Count > 0)
				{
					XmlNode nodeBefore = null;
					// Unlike the supplier case, a resource element is not a placement anchor here,
					// so a new resource goes after the last vendor, header or description element.
					for (int i=0;i<m_xmlObj.ChildNodes.Count;i++)
					{
						switch (m_xmlObj.ChildNodes.Item(i).Name)
						{
							case TAG_VENDOR		:
							case TAG_HEADER		:
							case TAG_DESCRIPTION:
								nodeBefore = m_xmlObj.ChildNodes.Item(i);
								break;
							case NS_RES_PREFIX + ":" + TAG_ATHRESOURCE:
								// An existing resource section keeps its element and attributes;
								// only its inner XML is swapped for the one passed in.
								m_xmlObj.ChildNodes.Item(i).InnerXml = xmlElement.InnerXml;
								return true;
						}
					}
					if (nodeBefore != null)
						m_xmlObj.InsertAfter(xmlElement,nodeBefore);
					else
						m_xmlObj.InsertBefore(xmlElement,m_xmlObj.ChildNodes.Item(0));
				}
				else
					m_xmlObj.AppendChild(xmlElement);
				return true;
			}
			catch (Exception e)
			{
				m_strLastError = e.Message;
				return false;
			}
		}
		/// <summary>
		/// Get the CYSATORSupplier element for the current CYSATORPriceList XML Document.
		/// </summary>
		/// <returns>The CYSATORSupplier or null.</returns>
		public CYSATORSupplier GetCYSATORSupplier()
		{
			try
			{
				CYSATORSupplier cysatorSupp = new CYSATORSupplier();
				XmlElement xmlElement = m_xmlDoc.DocumentElement;
				// The lookup matches the qualified name, so it finds the element only when the
				// document uses the "supplier" prefix; Item(0) is null when none exists, and
				// Create then returns false, yet the empty wrapper is still returned.
				cysatorSupp.Create(xmlElement.GetElementsByTagName(NS_SUP_PREFIX + ":" + TAG_ATHSUPPLIER).Item(0));
				return cysatorSupp;
			}
			catch (Exception e)
			{
				m_strLastError = e.Message;
				return null;
			}
		}
		/// <summary>
		/// Get the CYSATORResource element for the current CYSATORPriceList XML Document.
		/// </summary>
		/// <returns>The CYSATORResource or null.</returns>
		public CYSATORResource GetCYSATORResource()
		{
			try
			{
				CYSATORResource cysatorRes = new CYSATORResource();
				XmlElement xmlElement = m_xmlDoc.DocumentElement;
				// The search is by qualified name "resource:CYSATORResource", so a document using
				// another prefix for the same namespace yields null and an empty wrapper.
				cysatorRes.Create(xmlElement.GetElementsByTagName(NS_RES_PREFIX + ":" + TAG_ATHRESOURCE).Item(0));
				return cysatorRes;
			}
			catch (Exception e)
			{
				m_strLastError = e.Message;
				return null;
			}
		}
    }
}
