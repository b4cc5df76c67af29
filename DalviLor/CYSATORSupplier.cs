using System;
using System.Xml;
using System.Xml.XPath;

namespace DalviLor
{
	/// <summary>
	/// Wrap class for the root element of the XML document entity CYSATORSupplier which describes all the suppliers of a building. 
	/// The element is defined in the XML Schema file CYSATORSupplierBase.xsd.
	/// </summary>
	public class CYSATORSupplier : TalnoRo
	{
		private const string NS_SUPPLIERBASE	= "urn:CYSATOR3supplierBASE";
		private const string NS_PREFIX			= "supplier"; 
		private const string TAG_ATHSUPPLIER	= "CYSATORSupplier"; 
		private const string TAG_SUPPLIER		= "Supplier";
    
		/// <summary>
		/// Constructor
		/// </summary>
		public CYSATORSupplier() : base()
		{
		}
		
		/// <summary>
		/// Create the 'CYSATORSupplier' valid XML document.
		/// </summary>
		/// <returns>true upon success, false otherwise</returns>
		public override bool Create()
		{
			try
			{
				if(base.Create())
				{					
					XmlElement xmlElement = m_xmlDoc.CreateElement(NS_PREFIX,TAG_ATHSUPPLIER,NS_SUPPLIERBASE);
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
		/// Create the 'CYSATORSupplier' valid XML document.
		/// </summary>
		/// <returns>true upon success, false otherwise</returns>
		public bool Create(XmlNode cysatorSupp)
		{
			try
			{
				if (cysatorSupp == null)
					return false;
				else
				{
					// The node's own document is kept for the count, put and modify methods.
					m_xmlDoc = cysatorSupp.OwnerDocument;
					m_xmlObj = cysatorSupp;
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
				// The schema is added under the namespace the file declares, then the file is read
				// to the end so that any schema error throws before loading.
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
		/// Modify a supplier in the Supplier collection.
		/// </summary>
		/// <param name="nIdx">The index of the Supplier.</param>
		/// <param name="supplier">The new Supplier that should update the CYSATORSupplier document.</param>
		/// <returns>true upon success, false otherwise</returns>		
		public bool ModifySupplier(int nIdx,Supplier supplier)
		{
			try
			{
				// The index counts the Supplier children of the wrapped element, or of the root
				// when there is none; out of range gives null, so the new node is appended at the
				// end.
				XmlNode parent    = m_xmlObj ?? m_xmlDoc.DocumentElement;
				XmlNode nodeAfter = parent.SelectNodes(TAG_SUPPLIER).Item(nIdx);
				XmlNode newNode   = supplier.SupplierXmlElement;
				// The supplier takes the place of the indexed one.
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
		/// Add a supplier to the CYSATORSupplier xml document.
		/// </summary>
		/// <param name="supplier">The supplier to add.</param>
		/// <returns>true upon success, false otherwise.</returns>
		public bool PutSupplier(Supplier supplier)
		{
			try
			{
				// The supplier node is appended as is to the wrapped element, or to the root when
				// there is none; AppendChild throws when it belongs to another document, and that
				// shows up as false.
				(m_xmlObj ?? m_xmlDoc.DocumentElement).AppendChild(supplier.SupplierXmlElement);
				return true;
			}
			catch (Exception e)
			{
				m_strLastError = e.Message;
				return false;
			}
		}
		/// <summary>
		/// Get the number of suppliers in the CYSATORSupplier document.
		/// </summary>
		/// <returns>The number of suppliers.</returns>
		public int SupplierCount()
		{
			// There is no try block here: with no loaded or created document the
			// NullReferenceException reaches the caller.
			return m_xmlDoc.DocumentElement.GetElementsByTagName(TAG_SUPPLIER).Count;
		}
		/// <summary>
		/// Get the supplier having the given index.
		/// </summary>
		/// <param name="nIdx">The index of the supplier.</param>
		/// <returns>The supplier or null.</returns>
		public Supplier GetSupplier(int nIdx)
		{
			try
			{
				Supplier supp = new Supplier(m_xmlDoc);
				// Item returns null for an index outside 0 to count minus one, and the wrapper is
				// then dropped so the caller gets null.
				supp.SupplierXmlElement = m_xmlDoc.DocumentElement.GetElementsByTagName(TAG_SUPPLIER).Item(nIdx);
				if (supp.SupplierXmlElement == null)
					return null;
				// The locator keeps the position and tag, so the supplier can be found again by
				// index.
				supp.SetLocator(Locator,nIdx,TAG_SUPPLIER);
				return supp;
			}
			catch (Exception e)
			{
				m_strLastError = e.Message;
				return null;
			}
		}

        public XmlNode GetNode(string strXPath)
        {
            NodeFindData findData = new NodeFindData();
            // The XPath runs from the wrapped node when there is one, otherwise from the document,
            // with only the "supplier" prefix bound.
            findData.node = m_xmlObj ?? m_xmlDoc;
            findData.strPrefixes = new string[] {NS_PREFIX};
            findData.strNamespaces = new string[] { NS_SUPPLIERBASE };
            return GetNodeByXPath(findData, strXPath);
        }
    }

}
