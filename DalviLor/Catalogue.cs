/*
 * Builds and edits a Catalogue XML element inside an XmlDocument. The wrapper is first bound to a
 * document and an element, either by the document constructor plus Create or by Create(XmlNode).
 * The Put methods then find an existing child by name and change its text, or insert a new child
 * at the position the class ordering calls for. The Get methods read child text, count direct
 * Chapter children or wrap one in a new Chapter object. Methods with a try block store the
 * exception message in m_strLastError and return false, an empty string, 0 or null instead of
 * throwing.
 */
using System;
using System.Xml;

namespace DalviLor
{
    /// <summary>
    /// Wraps one catalogue element and keeps its children in the order Name, Description, Base,
    /// then chapters, with any resource:CYSATORResource child after the chapters.
    /// </summary>
    public class Catalogue : TalnoRo
    {
        //Constants
        private const string TAG_CATALOGUE = "Catalogue";
        private const string TAG_NAME = "Name";
        private const string TAG_BASE = "Base";
        private const string TAG_CHAPTER = "Chapter";
        /// <summary>
        /// The prefix is compared literally as part of the qualified name, so a resource bound
        /// under a different prefix is not recognised.
        /// </summary>
        private const string NS_RES_PREFIX = "resource";
        private const string TAG_ATHRESOURCE = "CYSATORResource";

        //Property
        public XmlNode CatalogueXmlElement
        {
            // Null until Create or this setter binds a node.
            get { return m_xmlObj; }
            set { m_xmlObj = value; }
        }

        //Constructor
        public Catalogue(XmlDocument parentDoc)
        {
            // Only the document is stored here. The element stays null until Create() or the
            // property supplies it, so a Put or Get method that reads m_xmlObj before then throws
            // inside its try block and returns its failure value.
            m_xmlDoc = parentDoc;
        }

        /// <summary>
        /// Leaves both document and element unset; Create(XmlDocument) or Create(XmlNode) must run
        /// before any other call.
        /// </summary>
        public Catalogue()
        {

        }

        public bool Create(XmlDocument parentDoc)
        {
            try
            {
                // The new Catalogue element is created by the document but not inserted anywhere,
                // so the caller attaches CatalogueXmlElement to the tree itself. A null parentDoc
                // makes CreateElement throw, which becomes a false return.
                m_xmlDoc = parentDoc;
                //Initial catalog element
                m_xmlObj = m_xmlDoc.CreateElement(TAG_CATALOGUE);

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
                // Relies on m_xmlDoc from the document constructor. After the parameterless
                // constructor m_xmlDoc is null, so the NullReferenceException message is stored
                // and false returned.
                m_xmlObj = m_xmlDoc.CreateElement(TAG_CATALOGUE);
                return true;

            }
            catch (Exception ex)
            {
                m_strLastError = ex.Message;
                return false;
            }

        }

              #region New nodes management

        public bool Create(XmlNode catalogueNode)
        {
            try
            {
                // A null node returns false without setting m_strLastError. The node's
                // OwnerDocument becomes the factory for later CreateElement calls, so new children
                // belong to the same document.
                if (catalogueNode == null) return false;
                m_xmlDoc = catalogueNode.OwnerDocument;
                m_xmlObj = catalogueNode;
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
                // The new element is only used when no Name child exists. When one does, its text
                // is replaced and the new element is dropped.
                XmlElement elName = m_xmlDoc.CreateElement(TAG_NAME);
                elName.InnerText = strName;

                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        if (m_xmlObj.ChildNodes.Item(i).Name == TAG_NAME)
                        {
                            m_xmlObj.ChildNodes.Item(i).InnerText = strName;
                            return true;
                        }

                    }
                    // Name goes in front of every existing child, e.g. children Base, Chapter
                    // become Name, Base, Chapter.
                    m_xmlObj.InsertBefore(elName, m_xmlObj.ChildNodes.Item(0));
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

                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    // sibNode ends as the last direct Name child seen. A Description found at any
                    // point in the scan is updated at once and the method returns.
                    XmlNode sibNode = null;
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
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
                    // Children Name, Chapter become Name, Description, Chapter; with no Name child
                    // the Description goes first.
                    if (sibNode != null)
                        m_xmlObj.InsertAfter(elDescription, sibNode);
                    else
                        m_xmlObj.InsertBefore(elDescription, m_xmlObj.ChildNodes.Item(0));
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

                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    // sibNode is the last Name or Description child, so Base lands after whichever
                    // comes later; e.g. Name, Description, Chapter becomes Name, Description,
                    // Base, Chapter.
                    XmlNode sibNode = null;
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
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
                        m_xmlObj.InsertBefore(elBase, m_xmlObj.ChildNodes.Item(0));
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

        /// <summary>
        /// The chapter replaces this catalogue's nIdx-th Chapter. If nIdx is out of range the
        /// reference node is null and the chapter is appended at the end of this catalogue.
        /// </summary>
        public bool ModifyChapter(int nIdx, Chapter chapter)
        {
            try
            {
                // SelectNodes with a bare name matches only direct Chapter children with no
                // namespace, so nested chapters do not count toward nIdx. ReplaceChild and
                // AppendChild throw when the chapter element was created by another document, and
                // the catch returns false.
                XmlNode pRefChild = m_xmlObj.SelectNodes(TAG_CHAPTER).Item(nIdx);
                if (pRefChild != null) m_xmlObj.ReplaceChild(chapter.ChapterXmlElement, pRefChild);
                else m_xmlObj.AppendChild(chapter.ChapterXmlElement);

                return true;
            }
            catch (Exception ex)
            {
                m_strLastError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// A new chapter goes before the first resource:CYSATORResource, but only if that resource is a
        /// direct child of a Catalogue. Otherwise the chapter is appended, so chapters stay ahead
        /// of that resource.
        /// </summary>
        public bool PutChapter(Chapter chapter)
        {
            try
            {
                // The lookup walks all descendants and compares the qualified name, so the prefix
                // must literally be resource.
                XmlNode pRefChild = ((XmlElement)m_xmlObj).GetElementsByTagName(NS_RES_PREFIX + ":" + TAG_ATHRESOURCE).Item(0);
                if (pRefChild != null && pRefChild.ParentNode.Name == TAG_CATALOGUE)
                    m_xmlObj.InsertBefore(chapter.ChapterXmlElement, pRefChild);
                else
                   m_xmlObj.AppendChild(chapter.ChapterXmlElement);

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
                // GetElementsByTagName searches all descendants in document order, so a Name
                // placed first by PutName is found before any Name inside a chapter. With no match
                // Item(0) is null, reading InnerText throws, and the catch returns an empty
                // string.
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
                // Same descendant lookup as GetName; a missing Description yields an empty string
                // through the catch.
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
                // Same descendant lookup as GetName; a missing Base yields an empty string through
                // the catch.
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
                // Only direct children are counted, so chapters nested inside chapters are not
                // included.
                foreach (XmlNode node in m_xmlObj.ChildNodes)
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
                // Starting at -1 makes the first Chapter child index 0; e.g. children Name,
                // Chapter, Chapter with nIdx 1 return the second Chapter. A negative or too large
                // nIdx matches nothing and gives null.
                int nCount = -1;
                // The wrapper gets this document and this element as its parent before it is
                // pointed at the matching node and given a locator built from this Locator, the
                // index and the tag.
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

        public XmlNode GetNode(string strXPath)
        {
            TalnoRo.NodeFindData data = default(TalnoRo.NodeFindData);
            // The single prefix ovCatalogue is paired with the namespace URN at the same array
            // position. The search starts at the element, or at the whole document when no element
            // is bound yet, and the result is whatever GetNodeByXPath returns.
            data.strPrefixes = new string[1] {"ovCatalogue"};
            data.strNamespaces = new string[1] {"urn:CYSATOR3overheadsCatalogueBASE"};
            if (m_xmlObj == null)
                data.node = m_xmlDoc;
            else
                data.node = m_xmlObj;

            return GetNodeByXPath(data, strXPath);
        }

        #endregion
    }
}
