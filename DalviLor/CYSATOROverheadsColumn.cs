/*
 * Wraps one CYSATOROverheadsColumn element in the ovColumn namespace and manages the Column
 * elements under it. The object can create the document root, create a detached element, append
 * one under a given parent, or wrap an existing node. Most readers and writers use the wrapped
 * element m_xmlObj when it is set and otherwise fall back to the document root, so which Create
 * overload ran decides where Column children are read and written. Every method catches its own
 * exceptions, stores the message in m_strLastError and returns false, 0, 0.0, an empty string or
 * null.
 */
using System;
using System.Xml;

namespace DalviLor
{
	/// Class:  CYSATOROverheadsColumn
	public class CYSATOROverheadsColumn : TalnoRo
	{
		/// <summary>
		/// These three values are passed together to every CreateElement call here, so each element
		/// this class builds carries the ovColumn prefix and the same namespace URI.
		/// </summary>
		private const string NS_OVCOLUMNBASE			= "urn:CYSATOR3overheadsColumnBASE";
		private const string NS_PREFIX					= "ovColumn";
		private const string TAG_ATHOVCOLUMN			= "CYSATOROverheadsColumn";
		private const string TAG_COLUMN					= "Column";

		/// <summary>
		/// Create(parentDoc, parentNode) sets this to the given parent, and Create(parentDoc) sets
		/// it to the newly appended column element itself. The Parent getter fills it lazily when
		/// it is still null, and PutColumn appends here in preference to m_xmlObj.
		/// </summary>
		private XmlNode m_xmlParentNode;

		public XmlNode CYSATORColumnXmlElement { 
            get { return m_xmlObj; }
        }

		public XmlNode CYSATORColumnParentNode 
		{
			get { return m_xmlParentNode; }
		}

		/// <summary>
		/// On first access the parent node is filled from m_xmlObj.ParentNode and then cached. Only
		/// Section and Estimate parents are wrapped; any other name gives null.
		/// </summary>
		public TalnoRo Parent 
		{ 
			get 
			{
				try
				{
					if (m_xmlParentNode == null)
						m_xmlParentNode = m_xmlObj.ParentNode;

					// Name includes any prefix, so only unprefixed Section or Estimate parents
					// match. After Create(parentDoc) this node is the column element itself, so
					// the result is null. A detached element has no ParentNode, so the exception
					// is caught and null is returned.
					switch(m_xmlParentNode.Name)
					{
						case "Section":
							Section section = new Section(m_xmlDoc);
							section.Create(m_xmlParentNode);
							return section;
						case "Estimate":
							Estimate estimate = new Estimate(m_xmlDoc);
							estimate.Create(m_xmlParentNode);
							return estimate;
					}
					return null;
				}
				catch(Exception ex)
				{					
					m_strLastError = ex.Message;
					return null;
				}	
			}
		}


        public CYSATOROverheadsColumn() : base()
        {

        }

        /// <summary>
        /// Creates a detached CYSATOROverheadsColumn element as m_xmlObj. It must be inserted into the
        /// tree separately.
        /// </summary>
        public CYSATOROverheadsColumn(XmlDocument xmlDoc) : base()
        {
            // There is no try block here, so a null xmlDoc throws straight to the caller instead
            // of setting m_strLastError.
            m_xmlDoc = xmlDoc;
            m_xmlObj = m_xmlDoc.CreateElement(CYSATOROverheadsColumn.NS_PREFIX, CYSATOROverheadsColumn.TAG_ATHOVCOLUMN, CYSATOROverheadsColumn.NS_OVCOLUMNBASE);
        }
        
        /// <summary>
        /// Appends the root to the document but does not set m_xmlObj.
        /// </summary>
        public override bool Create()
        {		
            try
            {
                if (base.Create())
                {
                    // An XmlDocument allows only one document element, so this throws if a root
                    // already exists; the catch turns that into false.
                    m_xmlDoc.AppendChild(m_xmlDoc.CreateElement(CYSATOROverheadsColumn.NS_PREFIX, CYSATOROverheadsColumn.TAG_ATHOVCOLUMN, CYSATOROverheadsColumn.NS_OVCOLUMNBASE));            
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                m_strLastError = ex.Message;
                return false;
            }
        }

		public bool Create(XmlDocument parentDoc)
		{				
			try
			{
				m_xmlDoc = parentDoc;
				// The new element is kept in m_xmlParentNode, not m_xmlObj. PutColumn therefore
				// appends under it, while ModifyColumn, ColumnCount, GetColumn and GetNode still
				// see m_xmlObj as null and work from the document root.
				m_xmlParentNode = m_xmlDoc.DocumentElement.AppendChild(m_xmlDoc.CreateElement(CYSATOROverheadsColumn.NS_PREFIX, CYSATOROverheadsColumn.TAG_ATHOVCOLUMN, CYSATOROverheadsColumn.NS_OVCOLUMNBASE));
				return true;
			}
			catch(Exception ex)
			{
				m_strLastError = ex.Message;
				return false;
			}
		}

		public bool Create(XmlDocument parentDoc, XmlNode parentNode)
		{				
			try
			{
				m_xmlDoc		= parentDoc;
				m_xmlParentNode = parentNode;
				// Unlike the single-document overload, the element is attached at once and also
				// becomes m_xmlObj, so later calls work inside it.
				m_xmlObj		= m_xmlParentNode.AppendChild(m_xmlDoc.CreateElement(CYSATOROverheadsColumn.NS_PREFIX, CYSATOROverheadsColumn.TAG_ATHOVCOLUMN, CYSATOROverheadsColumn.NS_OVCOLUMNBASE));			
				return true;
			}
			catch(Exception ex)
			{	
				m_strLastError = ex.Message;
				return false;
			}
		}

		public bool Create(XmlNode cysatorColumn)
		{						
			try
			{
				// m_xmlParentNode is left unchanged, so the Parent getter later fills it from the
				// node's own ParentNode.
				if (cysatorColumn == null)
					return false;

				m_xmlDoc = cysatorColumn.OwnerDocument;
				m_xmlObj = cysatorColumn;
				return true;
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
                // If schema validation fails, the exception skips the second Load call, so the
                // document is only loaded from a file that validated.
                vreader = new XmlValidatingReader(new XmlTextReader(strFileNameXML));
                vreader.ValidationType = ValidationType.Schema;
                vreader.Namespaces = true;
                vreader.XmlResolver = null;

                // Set the schema to use.
                vreader.Schemas.Add(GetNamespace(strFileNameXML), strFileNameXSD);

                // Validate the document.                    
                while (vreader.Read()) ;

                // This only runs after the validation loop above has read the whole file without
                // throwing.
                return Load(strFileNameXML);
            }
            catch (Exception ex)
            {
                m_strLastError = ex.Message;
                return false;
            }
            finally
            {
                // Runs on both success and failure, so the reader is closed even when validation
                // throws.
                if (vreader != null) vreader.Close();
            }
        }

		/// <summary>
		/// Replaces the Column at nIdx of the wrapped element, or of the root when there is none.
		/// An out-of-range nIdx appends at the end.
		/// </summary>
		public bool ModifyColumn(int nIdx, Column column)
		{
			try
			{
				XmlNode parent      = m_xmlObj ?? m_xmlDoc.DocumentElement;
				// A bare name in SelectNodes matches only direct children named Column. GetColumn
				// and ColumnCount search all descendants, so the same nIdx can refer to different
				// nodes when Columns are nested.
				XmlNode inxmlColumn = parent.SelectNodes(TAG_COLUMN).Item(nIdx);
				if (inxmlColumn != null) parent.ReplaceChild(column.ColumnXmlElement, inxmlColumn);
				else parent.AppendChild(column.ColumnXmlElement);
											
				return true;
			}
			catch(Exception ex)
			{
				m_strLastError = ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Appends under m_xmlParentNode when it is set. Otherwise it appends under the wrapped
		/// element, or the document root when there is none.
		/// </summary>
		public bool PutColumn(Column column)
		{
			try
			{
				if (m_xmlParentNode == null)
				    (m_xmlObj ?? m_xmlDoc.DocumentElement).AppendChild(column.ColumnXmlElement);
				else
				    m_xmlParentNode.AppendChild(column.ColumnXmlElement);
				
				return true;
			}
			catch(Exception ex)
			{
				m_strLastError = ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Always appends under the wrapped element m_xmlObj, ignoring the parent node.
		/// </summary>
		public bool PutColumnNS(Column column)
		{
			try
			{                
				// If no element is wrapped, m_xmlObj is null, so this throws and the method
				// returns false.
				m_xmlObj.AppendChild(column.ColumnXmlElement);
				return true;
			}
			catch(Exception ex)
			{
				m_strLastError = ex.Message;
				return false;
			}
		}

        
        public int ColumnCount()
		{
			try
			{
                // Without an element of its own, the count covers every Column in the whole
                // document.
                if (m_xmlObj == null)
				    return m_xmlDoc.DocumentElement.GetElementsByTagName(TAG_COLUMN).Count;
                else
                    return ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_COLUMN).Count;
			}
            
			catch(Exception ex)
			{				
				m_strLastError = ex.Message;
				// A failure also returns 0, so 0 alone does not show whether the element has no
				// columns; m_strLastError holds the reason.
				return 0;
			}			
		}

        public override double GetVersion()
        {
            try
            {
                // With no wrapped element, the version comes from the base class, which reads the
                // whole document.
                if (this.m_xmlObj == null)
                    return base.GetVersion();
                else
                    return Convert.ToDouble(this.m_xmlObj.Attributes.GetNamedItem(ATT_VERSION).InnerText.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));

            }
            catch (Exception ex)
            {
                m_strLastError = ex.Message;
                return 0.0;
            }
        }

        public override string GetNamespaceInfo()
        {
            try
            {
                if (this.m_xmlObj == null)
                    return base.GetNamespaceInfo();
                else
                    return this.m_xmlObj.Attributes.GetNamedItem(ATT_NAMESPACE).InnerText;
            }
            catch (Exception ex)
            {
                m_strLastError = ex.Message;
                return "";
            }
        }

        public override string GetVendor()
        {
            try
            {
                if (this.m_xmlObj == null)
                    return base.GetVendor();
                else
                    return ((XmlElement)this.m_xmlObj).GetElementsByTagName(TAG_VENDOR).Item(0).InnerText;
            }
            catch (Exception ex)
            {
                m_strLastError = ex.Message;
                return "";
            }
        }

        public override string GetHeader()
        {
            try
            {
                if (this.m_xmlObj == null)
                    return base.GetHeader();
                else
                    return ((XmlElement)this.m_xmlObj).GetElementsByTagName(TAG_HEADER).Item(0).InnerText;

            }
            catch (Exception ex)
            {
                m_strLastError = ex.Message;
                return "";
            }
        }

        public override string GetDescriptionInfo()
        {
            try
            {
                if (this.m_xmlObj == null)
                    return base.GetDescriptionInfo();
                else
                    return ((XmlElement)this.m_xmlObj).GetElementsByTagName(TAG_DESCRIPTION).Item(0).InnerText;

            }
            catch (Exception ex)
            {
                m_strLastError = ex.Message;
                return "";
            }
        }

		public Column GetColumn(int nIdx)
		{
			try
			{
                Column column;
                if (this.m_xmlObj == null)
                {
                    column = new Column(m_xmlDoc);
                    // When no element is wrapped, the index counts Column elements across the
                    // whole document.
                    column.ColumnXmlElement = m_xmlDoc.DocumentElement.GetElementsByTagName(TAG_COLUMN).Item(nIdx);
                }
                else
                {
                    column = new Column(m_xmlDoc);
                    column.ColumnXmlElement = ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_COLUMN).Item(nIdx);
                }
							
                // XmlNodeList.Item returns null for an index past the end, which is turned into a
                // null result here.
                if (column.ColumnXmlElement == null)
                    return null;

				// Only set for an index that was found. Out-of-range values return null above.
				column.SetLocator(this.Locator, nIdx, TAG_COLUMN);
						
			    return column;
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

            // Without a wrapped element, the XPath is evaluated from the document node. Otherwise
            // relative paths start at the wrapped element.
            if (this.m_xmlObj == null)
                nodeData.node = this.m_xmlDoc;
            else
                nodeData.node = this.m_xmlObj;

            // XPath must use the "ovColumn" prefix.
            nodeData.strPrefixes = new string[] { "ovColumn" };
            nodeData.strNamespaces = new string[] {CYSATOROverheadsColumn.NS_OVCOLUMNBASE};

            return this.GetNodeByXPath(nodeData, strXPath);
        }
    }
}
