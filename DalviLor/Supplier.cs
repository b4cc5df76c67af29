/*
 * Wraps one Supplier element of an XML DOM and reads and writes its SupplierCode attribute, its
 * Name, Description, VATnumber and Craft child elements, and any number of Address children. The
 * wrapped node (m_xmlObj) and its document (m_xmlDoc) are set by a constructor or one of the
 * Create overloads, and every other method works on them, so one of these must run first. The Put
 * methods keep the single-value children in the order Name, Description, VATnumber, Craft,
 * updating an existing one in place rather than adding a second. Address elements are appended
 * after them. Exceptions are caught and their message is stored in m_strLastError, and the method
 * returns false, "" or null.
 */
using System;
using System.Xml;

namespace DalviLor
{
    /// <summary>
    /// Supplier => dostawca
    /// </summary>
    public class Supplier : TalnoRo
    {
        #region Constant definition
        //atrybuty
        private const string ATT_SUPPLIERCODE = "SupplierCode";
        //tagi
        private const string TAG_SUPPLIER = "Supplier";
        /// <summary>
        /// Child element names. The Put methods below search for them among the direct children
        /// only.
        /// </summary>
        private const string TAG_NAME = "Name";
        private const string TAG_VATNUMBER = "VATnumber";
        private const string TAG_CRAFT = "Craft";
        private const string TAG_ADDRESS = "Address";
        #endregion //Constant definition
        
        #region Methods and properties

        /// <summary>
        /// The setter swaps the wrapped node but leaves m_xmlDoc unchanged. The Put methods create
        /// new nodes from m_xmlDoc, so an assigned node should belong to that document.
        /// </summary>
        public XmlNode SupplierXmlElement
        {
            get { return m_xmlObj; }
            set { m_xmlObj = value; }
        }
        /// <summary>
        /// The new Supplier element is created in parentDoc but is not inserted anywhere; attaching
        /// it to the tree is left to the caller.
        /// </summary>
        public Supplier(XmlDocument parentDoc)
        {
            this.m_xmlDoc = parentDoc;
            this.m_xmlObj = m_xmlDoc.CreateElement(TAG_SUPPLIER);
        }

        /// <summary>
        /// Leaves both the document and the node unset. A Create overload must run before any Put
        /// or Get method, otherwise those hit a null reference and return false, "" or null.
        /// </summary>
        public Supplier()
        {

        }

        /// <summary>
        /// Creates New Supplier Node
        /// </summary>
        /// <returns></returns>
        public bool Create(XmlDocument parentDoc)
        {
            // Does the same as the document constructor but reports failure. A null parentDoc
            // throws on CreateElement, which is caught, and the method returns false.
            try
            {
                this.m_xmlDoc = parentDoc;
                this.m_xmlObj = m_xmlDoc.CreateElement(TAG_SUPPLIER);
                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }
        /// <summary>
        /// Reuses the document set earlier and discards any node wrapped before, starting again
        /// from a fresh, empty, detached Supplier element.
        /// </summary>
        public override bool Create()
        {
            try
            {
                //tworzymy nowy element typu Supplier
                this.m_xmlObj = m_xmlDoc.CreateElement(TAG_SUPPLIER);
                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Utworzenie obiektu Supplier z istniejącego w DOM elementu
        /// </summary>
        /// <param name="supplierNode"></param>
        /// <returns></returns>

        public bool Create(XmlNode supplierNode)
        {
            // Wraps the given node itself, so later Put calls edit the live DOM directly. A null
            // node returns false without setting m_strLastError.
            try
            {
                if (supplierNode == null) return false;
                this.m_xmlDoc = supplierNode.OwnerDocument;
                this.m_xmlObj = supplierNode;
                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// wstawia atrybut SupplierCode, jeżeli już jest, to zostanie zastąpiony
        /// </summary>
        /// <param name="strSupplierCode"></param>
        /// <returns></returns>
        public bool PutSupplierCode(string strSupplierCode)
        {
            try
            {
                // XmlAttributeCollection.Append removes an attribute of the same name before
                // adding the new one. Calling this twice therefore leaves a single SupplierCode
                // holding the latest value.
                XmlAttribute xmlAtt = m_xmlDoc.CreateAttribute(ATT_SUPPLIERCODE);
                xmlAtt.InnerText = strSupplierCode;
                m_xmlObj.Attributes.Append(xmlAtt);
                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }
        
        /// <summary>
        /// Puts Name element when called again updates its value
        /// </summary>
        /// <param name="strName"></param>
        /// <returns></returns>
        public bool PutName(string strName)
        {
            try
            {
                // The new element is used only when no Name child exists; when one exists, only
                // its text is changed.
                XmlElement xmlElem = m_xmlDoc.CreateElement(TAG_NAME);
                xmlElem.InnerText = strName;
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
                    // Placing the new Name before the first child keeps Name first, so for example
                    // [Address] becomes [Name, Address].
                    m_xmlObj.InsertBefore(xmlElem, m_xmlObj.ChildNodes.Item(0));
                }
                else
                {
                    m_xmlObj.AppendChild(xmlElem);
                }
                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Puts Description element when called again updates its value
        /// </summary>
        /// <param name="strDescription"></param>
        /// <returns></returns>
        public bool PutDescription(string strDescription)
        {
            try
            {
                XmlElement xmlElem = m_xmlDoc.CreateElement(TAG_DESCRIPTION);
                xmlElem.InnerText = strDescription;
                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    // The loop does not stop at a Name, so placeNode ends as the last Name child.
                    // For example, [Name, Craft] becomes [Name, Description, Craft], and [Craft]
                    // alone becomes [Description, Craft].
                    XmlNode placeNode = null;
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        switch (m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case TAG_NAME:
                                placeNode = m_xmlObj.ChildNodes.Item(i);
                                break;
                            // An existing Description anywhere among the direct children keeps its
                            // position and has only its text replaced.
                            case TAG_DESCRIPTION:
                                m_xmlObj.ChildNodes.Item(i).InnerText = strDescription;
                                return true;
                        }
                    }
                    if (placeNode != null)
                    {
                        m_xmlObj.InsertAfter(xmlElem, placeNode);
                    }
                    else
                    {
                        m_xmlObj.InsertBefore(xmlElem, m_xmlObj.ChildNodes.Item(0));
                    }
                }
                else
                {
                    m_xmlObj.AppendChild(xmlElem);
                }
                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Puts VATNumber element when called again updates its value
        /// </summary>
        /// <param name="strVATNumber"></param>
        /// <returns></returns>
        public bool PutVATNumber(string strVATNumber)
        {
            try
            {
                XmlElement xmlElem = m_xmlDoc.CreateElement(TAG_VATNUMBER);
                xmlElem.InnerText = strVATNumber;
                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    // placeNode ends as the last Name or Description child in document order.
                    // [Name, Description, Address] gets VATnumber after Description; [Address]
                    // alone gets it before Address.
                    XmlNode placeNode = null;
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        switch (m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case TAG_NAME:
                            case TAG_DESCRIPTION:
                                placeNode = m_xmlObj.ChildNodes.Item(i);
                                break;
                            case TAG_VATNUMBER:
                                m_xmlObj.ChildNodes.Item(i).InnerText = strVATNumber;
                                return true;
                        }
                    }
                    if (placeNode != null)
                    {
                        m_xmlObj.InsertAfter(xmlElem, placeNode);
                    }
                    else
                    {
                        m_xmlObj.InsertBefore(xmlElem, m_xmlObj.ChildNodes.Item(0));
                    }
                }
                else
                {
                    m_xmlObj.AppendChild(xmlElem);
                }
                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Puts Craft element when called again updates its value
        /// </summary>
        /// <param name="strCraft"></param>
        /// <returns></returns>
        public bool PutCraft(string strCraft)
        {
            try
            {
                XmlElement xmlElem = m_xmlDoc.CreateElement(TAG_CRAFT);
                xmlElem.InnerText = strCraft;
                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    // Craft goes after the last of Name, Description and VATnumber, so [Name,
                    // Address] becomes [Name, Craft, Address].
                    XmlNode placeNode = null;
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        switch (m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case TAG_NAME:
                            case TAG_DESCRIPTION:
                            case TAG_VATNUMBER:
                                placeNode = m_xmlObj.ChildNodes.Item(i);
                                break;
                            case TAG_CRAFT:
                                m_xmlObj.ChildNodes.Item(i).InnerText = strCraft;
                                return true;
                        }
                    }
                    if (placeNode != null)
                    {
                        m_xmlObj.InsertAfter(xmlElem, placeNode);
                    }
                    else
                    {
                        m_xmlObj.InsertBefore(xmlElem, m_xmlObj.ChildNodes.Item(0));
                    }
                }
                else
                {
                    m_xmlObj.AppendChild(xmlElem);
                }
                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Modyfikacja adresu w kosztorysie
        /// </summary>
        /// <param name="nIdx"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        public bool ModifyAddress(int nIdx,Address address)
        {
            try
            {
                // SelectNodes with a bare element name matches only direct Address children,
                // counted from 0. ReplaceChild and AppendChild move the given element out of any
                // parent it already has.
                XmlNode node = m_xmlObj.SelectNodes(TAG_ADDRESS).Item(nIdx);
                // The given address takes the place of the indexed one. If nIdx is past the end,
                // the node is null and the address is appended at the end of this supplier.
                if (node != null) m_xmlObj.ReplaceChild(address.AddressXmlElement, node);
                else m_xmlObj.AppendChild(address.AddressXmlElement);
                
                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }
        
        /// <summary>
        /// Tworzy element "Address" i dołacza do elementu dostawcy
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public bool PutAddress(Address address)
        {
            try
            {
                // Appends at the end with no ordering checks, so the Address follows every child
                // already present. An element already in the tree is moved here.
                this.m_xmlObj.AppendChild(address.AddressXmlElement);
                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Pobiera Symbol dostawcy
        /// </summary>
        /// <returns></returns>
        public string GetSupplierSymbol()
        {
            try
            {
                // A missing attribute makes GetNamedItem return null, and the resulting exception
                // yields "". "" therefore comes back both for an empty code and for a missing one;
                // only the missing case stores a message.
                return m_xmlObj.Attributes.GetNamedItem(ATT_SUPPLIERCODE).InnerText;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return "";
            }
        }
        
        /// <summary>
        /// Pobiera Nazwę dostawcy
        /// </summary>
        /// <returns></returns>
        public string GetName()
        {
            try
            {
                // GetElementsByTagName searches all descendants in document order and takes the
                // first match. If there is none, Item(0) is null and the caught exception yields
                // "".
                return ((XmlElement)this.m_xmlObj).GetElementsByTagName(TAG_NAME).Item(0).InnerText;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return "";
            }
        }
        
        /// <summary>
        /// Pobiera Description dostawcy
        /// </summary>
        /// <returns></returns>
        public string GetDescription()
        {
            try
            {
                // Works like GetName: the first Description among all descendants, or "" with a
                // stored message when there is none.
                return ((XmlElement)this.m_xmlObj).GetElementsByTagName(TAG_DESCRIPTION).Item(0).InnerText;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return "";
            }
        }

        /// <summary>
        /// Pobiera VATnumber dostawcy
        /// </summary>
        /// <returns></returns>
        public string GetVATnumber()
        {
            try
            {
                // The first VATnumber descendant, or "" with a stored message when none exists.
                return ((XmlElement)this.m_xmlObj).GetElementsByTagName(TAG_VATNUMBER).Item(0).InnerText;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return "";
            }
        }

        /// <summary>
        /// Zwraca wartosc typu wykonywanych roboot w oparciu o klasifikację kodow ISIC
        /// </summary>
        /// <returns></returns>
        public string GetCraft()
        {
            try
            {
                // The first Craft descendant, or "" with a stored message when none exists.
                return ((XmlElement)this.m_xmlObj).GetElementsByTagName(TAG_CRAFT).Item(0).InnerText;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return "";
            }
        }
        
        /// <summary>
        /// Zwraca ilość węzłow Address
        /// </summary>
        /// <returns></returns>
        public int AddressCount()
        {
            // Has no try/catch, so a null or non-element wrapped node throws to the caller. The
            // count covers Address descendants at any depth, giving the valid index range 0 to
            // count-1 for GetAddress.
            return ((XmlElement)this.m_xmlObj).GetElementsByTagName(TAG_ADDRESS).Count;
        }
        
        /// <summary>
        /// zwraca obiekt adresu o indeksie nIdx(licząc od 0)
        /// </summary>
        /// <param name="nIdx"></param>
        /// <returns></returns>
        public Address GetAddress(int nIdx)
        {
            try
            {
                // The Address is built on this supplier's document and node, and then its element
                // is replaced by the nIdx-th Address descendant. An index past the end gives null
                // here, so null is returned before any locator is set.
                Address address = new Address(m_xmlDoc, m_xmlObj);
                address.AddressXmlElement = ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_ADDRESS).Item(nIdx);
                if (address.AddressXmlElement == null) return null;
                // Passes this supplier's Locator with the same index and tag name, so the Address
                // is addressed as the nIdx-th Address under this supplier.
                address.SetLocator(Locator, nIdx, TAG_ADDRESS);
                return address;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return null;
            }
        }
        #endregion //Methods and properties
    }
}
