/*
 * Builds and edits one Chapter XML element, using the same binding and update pattern as the
 * catalogue wrapper. Name, Description and Base are set by replacing the text of an existing child
 * or inserting a new one at its ordered place. Factors, nested chapter and column elements
 * supplied by other wrappers are inserted after the last child of the kinds that precede them.
 * Getters count direct children or search descendants, and build Chapter, CYSATOROverheadsColumn
 * or Factors wrappers over existing nodes, giving each a locator derived from this one. Methods
 * with a try block store the exception message in m_strLastError and return false, an empty
 * string, 0 or null instead of throwing.
 */
using System;
using System.Xml;

namespace DalviLor
{
	/// <summary>
	/// Wraps one Chapter element. Its children are kept in the order Name, Description, Base,
	/// Factors, nested Chapters, then ovColumn:CYSATOROverheadsColumn elements.
	/// </summary>
	public class Chapter : TalnoRo
	{
		//Constants
		private const string TAG_NAME = "Name";
		private const string TAG_BASE = "Base";
		private const string TAG_CHAPTER = "Chapter";
		private const string TAG_FACTORS = "Factors";
		private const string TAG_ATHCOLUMN = "CYSATOROverheadsColumn";
		/// <summary>
		/// Columns are matched by the literal qualified name ovColumn:CYSATOROverheadsColumn, so
		/// the prefix has to be exactly ovColumn.
		/// </summary>
		private const string NS_COL_PREFIX = "ovColumn";

		//Variables
		private XmlNode m_xmlParentNode = null;

		//Property
        public XmlNode ChapterXmlElement
		{
			get {return m_xmlObj;}
			set {m_xmlObj = value;}
		}

		//Constructor
		public Chapter(XmlDocument parentDoc, XmlNode parent)
		{
            m_xmlParentNode = parent;
			m_xmlDoc = parentDoc;
		}

        /// <summary>
        /// Leaves document, parent and element unset; Create(XmlNode) can bind an existing Chapter
        /// element afterwards.
        /// </summary>
        public Chapter()
        {

        }

        public bool Create(XmlDocument parentDoc, XmlNode parent)
        {
            try
            {
                m_xmlDoc = parentDoc;
                m_xmlParentNode = parent;
                // The element is created but not attached; a PutChapter call on a Catalogue or
                // Chapter inserts it.
                m_xmlObj = m_xmlDoc.CreateElement(TAG_CHAPTER);
                return true;
            }
            catch (Exception ex)
            {
                m_strLastError = ex.Message;
                return false;
            }
        }

           public override bool Create()
        {
            try
            {
                // Needs m_xmlDoc from the two-argument constructor; otherwise the
                // NullReferenceException becomes a false return.
                m_xmlObj = m_xmlDoc.CreateElement(TAG_CHAPTER);
                return true;
            }
            catch (Exception ex)
            {
                m_strLastError = ex.Message;
                return false;
            }
        }

        #region New nodes management

        public bool Create(XmlNode chapterNode)
        {
            try
            {
                // Null returns false without an error message. The document is taken from the node
                // itself, so later CreateElement calls match it.
                if (chapterNode == null) return false;
                m_xmlDoc = chapterNode.OwnerDocument;
                m_xmlObj = chapterNode;
                return true;
            }
            catch (Exception ex)
            {
                m_strLastError = ex.Message;
                return false;
            }
        }

        #endregion

        #region external put calls

        public bool PutName(String strName)
		{
			try
			{
				// If a Name child exists, its text changes and this element is unused; otherwise
				// Name goes in front of every child, e.g. Factors, Chapter become Name, Factors,
				// Chapter.
				XmlElement elName = m_xmlDoc.CreateElement(TAG_NAME);
				elName.InnerText = strName;

				if (m_xmlObj.ChildNodes.Count>0)
				{
					for(int i = 0; i<m_xmlObj.ChildNodes.Count; i++)
					{
						if (m_xmlObj.ChildNodes.Item(i).Name == TAG_NAME) 
						{
							m_xmlObj.ChildNodes.Item(i).InnerText = strName;
							return true;
						}

					}
					m_xmlObj.InsertBefore(elName,m_xmlObj.ChildNodes.Item(0));
				}
				else
				{
					m_xmlObj.AppendChild(elName);
				}

				return true;
			}
			catch (Exception ex)
			{
                m_strLastError = ex.Message;
				return false;
			}
		}

		public bool PutDescription(String strDescription)
		{
			try
			{
				XmlElement elDescription = m_xmlDoc.CreateElement(TAG_DESCRIPTION);
				elDescription.InnerText = strDescription;

				if (m_xmlObj.ChildNodes.Count>0)
				{
					// sibNode is the last Name child. An existing Description is updated and the
					// method returns; otherwise the new one follows Name, or goes first when there
					// is none.
					XmlNode sibNode = null;
					for(int i = 0; i<m_xmlObj.ChildNodes.Count; i++)
					{
						switch (m_xmlObj.ChildNodes.Item(i).Name)
						{
							case TAG_NAME:
								sibNode = m_xmlObj.ChildNodes.Item(i);
								break;
							case TAG_DESCRIPTION:
								m_xmlObj.ChildNodes.Item(i).InnerText = strDescription;
								return true;

						}
					}
                    if (sibNode != null)
						m_xmlObj.InsertAfter(elDescription, sibNode);
					else
						m_xmlObj.InsertBefore(elDescription,m_xmlObj.ChildNodes.Item(0));
				}
				else
				{
					m_xmlObj.AppendChild(elDescription);
				}
				return true;
			}
			catch (Exception ex)
			{
                m_strLastError = ex.Message;
				return false;
			}
		}

		public bool PutBase(String strBase)
		{
			try
			{
				XmlElement elBase = m_xmlDoc.CreateElement(TAG_BASE);
				elBase.InnerText = strBase;

				if (m_xmlObj.ChildNodes.Count>0)
				{
					// sibNode is the last Name or Description child; e.g. Name, Factors becomes
					// Name, Base, Factors, and with neither present Base goes first.
					XmlNode sibNode = null;
					for(int i = 0; i<m_xmlObj.ChildNodes.Count; i++)
					{
						switch (m_xmlObj.ChildNodes.Item(i).Name)
						{
							case TAG_NAME:
							case TAG_DESCRIPTION:
								sibNode = m_xmlObj.ChildNodes.Item(i);
								break;
							case TAG_BASE:
								m_xmlObj.ChildNodes.Item(i).InnerText = strBase;
								return true;

						}
					}
					if (sibNode != null)
						m_xmlObj.InsertAfter(elBase, sibNode);
					else
						m_xmlObj.InsertBefore(elBase,m_xmlObj.ChildNodes.Item(0));
				}
				else
				{
					m_xmlObj.AppendChild(elBase);
				}
				return true;
			}
			catch (Exception ex)
			{
                m_strLastError = ex.Message;
				return false;
			}
		}

		public bool PutFactors(Factors factor)
		{
			try
			{
				// The loop only looks for a position and leaves any existing Factors child in
				// place. The wrapper's element goes after the last Name, Description or Base
				// child; e.g. Name, Base, Chapter becomes Name, Base, Factors, Chapter. An element
				// already in the tree is moved by the insert.
				XmlElement elFactors = (XmlElement)factor.FactorsXmlElement;

				if (m_xmlObj.ChildNodes.Count>0)
				{
					XmlNode sibNode = null;
					for(int i = 0; i<m_xmlObj.ChildNodes.Count; i++)
					{
						switch (m_xmlObj.ChildNodes.Item(i).Name)
						{
							case TAG_NAME:
								sibNode = m_xmlObj.ChildNodes.Item(i);
								break;
							case TAG_DESCRIPTION:
								sibNode = m_xmlObj.ChildNodes.Item(i);
								break;
							case TAG_BASE:
								sibNode = m_xmlObj.ChildNodes.Item(i);
								break;
						}
					}
                    if (sibNode != null)
						m_xmlObj.InsertAfter(elFactors, sibNode);
					else
						m_xmlObj.InsertBefore(elFactors,m_xmlObj.ChildNodes.Item(0));
				}
				else
				{
					m_xmlObj.AppendChild(elFactors);
				}
				return true;
			}
			catch (Exception ex)
			{
                m_strLastError = ex.Message;
				return false;
			}
		}

        public bool PutChapter(Chapter chapter)
		{
			try
			{
                // sibNode is the last Name, Description, Base, Factors or Chapter child, so a new
                // chapter follows existing chapters but precedes any column; e.g. Name, Chapter,
                // ovColumn:CYSATOROverheadsColumn becomes Name, Chapter, Chapter,
                // ovColumn:CYSATOROverheadsColumn. With none of those kinds present it goes first.
                XmlElement elChapter = (XmlElement)chapter.ChapterXmlElement;

                if (m_xmlObj.ChildNodes.Count > 0)
				{
					XmlNode sibNode = null;
					for(int i = 0; i<m_xmlObj.ChildNodes.Count; i++)
					{
                        if (m_xmlObj.ChildNodes.Item(i).Name == TAG_NAME ||
                            m_xmlObj.ChildNodes.Item(i).Name == TAG_DESCRIPTION ||
                            m_xmlObj.ChildNodes.Item(i).Name == TAG_BASE ||
                            m_xmlObj.ChildNodes.Item(i).Name == TAG_FACTORS ||
                            m_xmlObj.ChildNodes.Item(i).Name == TAG_CHAPTER)
                            sibNode = m_xmlObj.ChildNodes.Item(i);
                    }
                    if (sibNode != null)
						m_xmlObj.InsertAfter(elChapter, sibNode);
					else
						m_xmlObj.InsertBefore(elChapter,m_xmlObj.ChildNodes.Item(0));
				}
				else
				{
					m_xmlObj.AppendChild(elChapter);
				}
				return true;
			}
			catch (Exception ex)
			{
                m_strLastError = ex.Message;
				return false;
			}
		}
        /// <summary>
        /// The given group's own element is inserted without ImportNode, so this only works when
        /// its document is the same object as m_xmlDoc; otherwise the exception turns into a false
        /// return.
        /// </summary>
        public bool PutCYSATORColumn(CYSATOROverheadsColumn cysatorColumn)
        {
            try
            {
                // The ?? operator falls back to the column's parent node when its own element is
                // null; the cast throws for a non-element node, which the catch turns into false.
                XmlElement elColumn = (XmlElement)(cysatorColumn.CYSATORColumnXmlElement ?? cysatorColumn.CYSATORColumnParentNode);

                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    XmlNode sibNode = null;
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        // Existing columns are part of the scan, so each new column follows the
                        // last one; when only unrelated children exist it is placed first.
                        if (m_xmlObj.ChildNodes.Item(i).Name == TAG_NAME ||
                            m_xmlObj.ChildNodes.Item(i).Name == TAG_DESCRIPTION ||
                            m_xmlObj.ChildNodes.Item(i).Name == TAG_BASE ||
                            m_xmlObj.ChildNodes.Item(i).Name == TAG_FACTORS ||
                            m_xmlObj.ChildNodes.Item(i).Name == TAG_CHAPTER ||
                            m_xmlObj.ChildNodes.Item(i).Name == (NS_COL_PREFIX + ":" + TAG_ATHCOLUMN))
                            sibNode = m_xmlObj.ChildNodes.Item(i);
                    }
                    if (sibNode != null)
                        m_xmlObj.InsertAfter(elColumn, sibNode);
                    else
                        m_xmlObj.InsertBefore(elColumn, m_xmlObj.ChildNodes.Item(0));
                }
                else
                {
                    m_xmlObj.AppendChild(elColumn);
                }
                return true;
            }
            catch (Exception ex)
            {
                m_strLastError = ex.Message;
                return false;
            }
        }

        #endregion

        #region External get calls

        public String GetName()
		{
			try
			{
				// GetElementsByTagName searches all descendants in document order, so if this
				// chapter has no Name of its own, the first Name of a nested chapter is returned.
				// With none at all, Item(0) is null, InnerText throws, and the catch returns an
				// empty string.
				XmlNode nd = ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_NAME).Item(0);
				return nd.InnerText;
			}
			catch (Exception ex)
			{
                m_strLastError = ex.Message;
				return "";

			}
		}

		public String GetDescription()
		{
			try
			{
				// Same descendant lookup as GetName; no match yields an empty string.
				XmlNode nd = ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_DESCRIPTION).Item(0);
				return nd.InnerText;
			}
			catch (Exception ex)
			{
                m_strLastError = ex.Message;
				return "";

			}
		}

		public String GetBase()
		{
			try
			{
				// Same descendant lookup as GetName; no match yields an empty string.
				XmlNode nd = ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_BASE).Item(0);
				return nd.InnerText;
			}
			catch (Exception ex)
			{
                m_strLastError = ex.Message;
				return "";

			}
		}

		public int ChapterCount()
		{
			try
			{
				int nCount = 0;
				// Only direct children count, so chapters nested deeper are excluded.
				foreach(XmlNode node in m_xmlObj.ChildNodes)
				{
					if (node.Name == TAG_CHAPTER) nCount ++;
				}
				return nCount;
			}
			catch (Exception ex)
			{
                m_strLastError = ex.Message;
				return 0;

			}
		}

		public Chapter GetChapter(int nIdx)
		{
			try
			{
                // Starting at -1 makes indexes zero-based; e.g. Name, Factors, Chapter, Chapter
                // with nIdx 0 returns the first Chapter. No match, including a negative nIdx,
                // returns null.
                int nCount = -1;
				// The nested wrapper shares this document and records this element as its parent.
				Chapter chapter = new Chapter(m_xmlDoc, m_xmlObj);
                foreach (XmlNode node in m_xmlObj.ChildNodes)
				{
					if (node.Name == TAG_CHAPTER)
					{
						nCount ++;
						if(nCount == nIdx)
						{
							chapter.ChapterXmlElement = (XmlElement)node;
							chapter.SetLocator(this.Locator, nIdx, TAG_CHAPTER);
							return chapter;
						}
					}
				}
				return null;
			}
			catch (Exception ex)
			{
                m_strLastError = ex.Message;
				return null;

			}
		}

        public int CYSATORColumnCount()
        {
            try
            {
                int nCount = 0;
                // Direct children only, matched by the full qualified name.
                foreach (XmlNode node in m_xmlObj.ChildNodes)
                {
                    if (node.Name == (NS_COL_PREFIX + ":" + TAG_ATHCOLUMN)) nCount++;
                }
                return nCount;
            }
            catch (Exception ex)
            {
                m_strLastError = ex.Message;
                return 0;

            }
        }

        public CYSATOROverheadsColumn GetCYSATORColumn(int nIdx)
        {
            try
            {
                // Zero-based like GetChapter. The matching node is handed to the new wrapper's
                // Create, and its locator is built from this Locator, the index and the qualified
                // tag.
                int nCount = -1;
                CYSATOROverheadsColumn cysatorColumn = new CYSATOROverheadsColumn();
                foreach (XmlNode node in m_xmlObj.ChildNodes)
                {
                    if (node.Name == (NS_COL_PREFIX + ":" + TAG_ATHCOLUMN))
                    {
                        nCount++;
                        if (nCount == nIdx)
                        {
                            cysatorColumn.Create(node);
                            cysatorColumn.SetLocator(this.Locator, nIdx, NS_COL_PREFIX + ":" + TAG_ATHCOLUMN);
                            return cysatorColumn;
                        }
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                m_strLastError = ex.Message;
                return null;

            }
        }

        #endregion

        public Factors GetFactors()
		{
			try
			{
				Factors factors = new Factors(m_xmlDoc,m_xmlObj);
				// The lookup covers all descendants and takes the first Factors in document order.
				// When there is none, null is returned instead of an empty wrapper.
				factors.FactorsXmlElement = ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_FACTORS).Item(0);
				if  (factors.FactorsXmlElement == null)
					return null;

				return factors;
			}
			catch (Exception ex)
			{
                m_strLastError = ex.Message;
				return null;

			}
		}

        public XmlNode GetNode(string strXPath)
        {
            // Uses the same prefix and namespace pair as the catalogue's GetNode, starting at this
            // element, or at the document when no element is bound.
            TalnoRo.NodeFindData data = default(TalnoRo.NodeFindData);
            data.strPrefixes = new string[1] { "ovCatalogue" };
            data.strNamespaces = new string[1] { "urn:CYSATOR3overheadsCatalogueBASE" };
            if (m_xmlObj == null)
                data.node = m_xmlDoc;
            else
                data.node = m_xmlObj;

            return GetNodeByXPath(data, strXPath);
        }

    }
}
