/*
 * Handles an overheads catalogue document whose root is the prefixed CYSATOROverheadsCatalogue
 * element and whose Catalogue entries are added, replaced, counted and fetched by index. All entry
 * methods work on the root element of m_xmlDoc, so Create or Load must first have produced a
 * document with a root. Load validates the file against a schema before loading it. Errors outside
 * GetNode are caught, stored in m_strLastError and reported as false, 0 or null.
 */
using System;
using System.Xml;

namespace DalviLor
{
	/// Class:  CYSATOROverheadsCatalogue
	public class CYSATOROverheadsCatalogue : TalnoRo
	{
		private const string NS_OVCATALOGUEBASE		= "urn:CYSATOR3overheadsCatalogueBASE";
		private const string NS_PREFIX				= "ovCatalogue";

		private const string TAG_ATHOVCATALOGUE		= "CYSATOROverheadsCatalogue";
		private const string TAG_CATALOGUE			= "Catalogue";

		public CYSATOROverheadsCatalogue(): base()
        {
		}
        public override bool Create()
        {
		
			try
			{
                if (base.Create())
                {
                    // Succeeds only while the document has no root yet, since adding a second root
                    // element throws.
                    m_xmlDoc.AppendChild(m_xmlDoc.CreateElement(CYSATOROverheadsCatalogue.NS_PREFIX, CYSATOROverheadsCatalogue.TAG_ATHOVCATALOGUE, CYSATOROverheadsCatalogue.NS_OVCATALOGUEBASE)); 
                    return true;
                }
                return false;
			}
			catch(Exception ex)
			{
				
				m_strLastError = ex.Message;
				return false;
			}
		}		

        public bool Load(string strFileNameXML, string strFileNameXSD)
        {
            XmlValidatingReader vreader = null;
            try
            {
                // Same validate-then-load order as in CYSATOREstimate: the first schema error
                // throws out of the read loop, and Load is never reached.
                vreader = new XmlValidatingReader(new XmlTextReader(strFileNameXML));
                vreader.ValidationType = ValidationType.Schema;
                vreader.Namespaces = true;
                vreader.XmlResolver = null;

                // Set the schema to use.
                vreader.Schemas.Add(GetNamespace(strFileNameXML), strFileNameXSD);

                // Validate the document.                    
                while (vreader.Read()) ;

                return Load(strFileNameXML);
            }
            catch (Exception ex)
            {
                m_strLastError = ex.Message;
                return false;
            }
            finally
            {
                if (vreader != null) vreader.Close();
            }
        }
        
		/// <summary>
		/// Replaces the Catalogue at nIdx. If nIdx is out of range, the new catalogue is appended
		/// at the end.
		/// </summary>
		public bool ModifyCatalogue(int nIdx, Catalogue catalogue)
		{
			try
			{
				// The index counts Catalogue elements at any depth, but ReplaceChild needs a
				// direct child of the root; a nested match throws, and false is returned instead
				// of a replacement.
				XmlNode inxmlCatalogue = m_xmlDoc.DocumentElement.GetElementsByTagName(TAG_CATALOGUE).Item(nIdx);
				if (inxmlCatalogue != null) m_xmlDoc.DocumentElement.ReplaceChild(catalogue.CatalogueXmlElement, inxmlCatalogue);
				else m_xmlDoc.DocumentElement.AppendChild(catalogue.CatalogueXmlElement);
											
				return true;
			}
			catch(Exception ex)
			{
				m_strLastError = ex.Message;
				return false;
			}
		}

		public bool PutCatalogue(Catalogue catalogue)
		{
			try
			{
				// No index is taken: the catalogue is appended as the last child of the root.
				this.m_xmlDoc.DocumentElement.AppendChild(catalogue.CatalogueXmlElement);
				return true;
			}
			catch(Exception ex)
			{
				m_strLastError = ex.Message;
				return false;
			}
		}

		public int CatalogueCount()
		{
			try
			{				
				// Counts Catalogue elements at any depth under the root; 0 is also returned on
				// failure.
				return m_xmlDoc.DocumentElement.GetElementsByTagName(TAG_CATALOGUE).Count;
			}
			catch(Exception ex)
			{				
				m_strLastError = ex.Message;
				return 0;
			}
		}

		public Catalogue GetCatalogue(int nIdx)
		{
			try
			{
				Catalogue catalogue = new Catalogue(m_xmlDoc);
				catalogue.CatalogueXmlElement = m_xmlDoc.DocumentElement.GetElementsByTagName(TAG_CATALOGUE).Item(nIdx);

				// SetLocator runs before the null check, so it is also called for an index with no
				// Catalogue; null is returned only afterwards.
				catalogue.SetLocator(this.Locator, nIdx, TAG_CATALOGUE);

                if (catalogue.CatalogueXmlElement == null)
                    return null;

				return catalogue;
			}
			catch(Exception ex)
			{				
				m_strLastError = ex.Message;
				return null;
			}
		}

		public XmlNode GetNode(string strXPath)
		{
			NodeFindData nodeData;
			// Searches from the document node, with three prefixes and three namespace URIs listed
			// in matching order.
			nodeData.node = m_xmlDoc;
			nodeData.strPrefixes = new string[] {NS_PREFIX, "ovColumn", "resource"};
			nodeData.strNamespaces = new string[] {NS_OVCATALOGUEBASE, 
												   "urn:CYSATOR3overheadsColumnBASE", 
												   "urn:CYSATOR3resourceBASE"};

			return this.GetNodeByXPath(nodeData, strXPath);
		}
	}
}
