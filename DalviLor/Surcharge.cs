/*
 * Wraps one Surcharge element of an XML DOM and reads and writes its ShortID attribute, its Name
 * and Value child elements, and a list of Feature children. A constructor or Create(XmlNode) sets
 * the wrapped node and its document, and the other methods work on that shared state, so one of
 * them must run first. PutName, PutValue and PutFeature keep the order Name, Value, then the
 * Features, with a Feature optionally overwritten by its Name attribute. The getters return "" or
 * null on failure, and every caught exception leaves its message in m_strLastError.
 */
using System;
using System.Xml;

namespace DalviLor
{
    /// <summary>
    /// Surcharge => narzut
    /// </summary>
    public class Surcharge : TalnoRo
    {
        #region Constant definition
        //atrybuty
        // ATT_SHORTID, ATT_NAME

        //Tagi
        private const string TAG_SURCHARGE = "Surcharge";
        private const string TAG_NAME = "Name";
        /// <summary>
        /// ShortID is written as an attribute, not an element. ATT_NAME names the Name attribute on
        /// each Feature child and has the same text as the Name element tag.
        /// </summary>
        private const string ATT_SHORTID = "ShortID";
        private const string TAG_VALUE = "Value";
        private const string TAG_FEATURE = "Feature";
        private const string ATT_NAME = "Name";


        #endregion //Constant definition

        #region Methods and properties
        /// <summary>
        /// Read-only, unlike in Supplier, so the wrapped node changes only through a constructor or
        /// Create.
        /// </summary>
        public XmlNode SurchargeXmlElement => m_xmlObj;
        private XmlNode m_xmlParentNode;
        /// <summary>
        /// Both constructors create a detached Surcharge element in parentDoc. Neither inserts it
        /// into parent or anywhere else.
        /// </summary>
        public Surcharge(XmlDocument parentDoc, XmlNode parent)
        {
            this.m_xmlParentNode = parent;
            this.m_xmlDoc = parentDoc;
            this.m_xmlObj = this.m_xmlDoc.CreateElement(TAG_SURCHARGE);
        }
        public Surcharge(XmlDocument parentDoc)
        {
            this.m_xmlDoc = parentDoc;
            this.m_xmlObj = this.m_xmlDoc.CreateElement(TAG_SURCHARGE);
        }

        /// <summary>
        /// Leaves the document and node unset; Create(XmlNode) must run before any other method.
        /// </summary>
        public Surcharge()
        {
        }

        /// <summary>
        /// Utworzenie obiektu Surcharge z istniejącego w DOM elementu
        /// </summary>
        /// <param name="surchargeNode"></param>
        /// <returns></returns>

        public bool Create(XmlNode surchargeNode)
        {
            // Wraps the existing node without copying it, and takes its document from
            // OwnerDocument. A null node returns false without storing a message.
            try
            {
                if (surchargeNode == null)
                    return false;
                m_xmlDoc = surchargeNode.OwnerDocument;
                m_xmlObj = surchargeNode;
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
                // Behaves as in Supplier: it updates the text of the first Name child, or else
                // inserts a new Name before every other child.
                XmlElement xmlElem = this.m_xmlDoc.CreateElement(TAG_NAME);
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
        /// Puts ShortID attribute 
        /// </summary>
        /// <param name="strShortID"></param>
        /// <returns></returns>
        public bool PutShortID(string strShortID)
        {
            try
            {
                // Append replaces an existing ShortID attribute, so repeated calls keep one
                // attribute holding the latest value.
                XmlAttribute xmlAtt = this.m_xmlDoc.CreateAttribute(ATT_SHORTID);
                xmlAtt.InnerText = strShortID;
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
        /// Puts Value element when called again updates its value
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public bool PutValue(string strValue)
        {
            try
            {
                //wstawia lub amenduje Value
                XmlElement xmlElem = this.m_xmlDoc.CreateElement(TAG_VALUE);
                xmlElem.InnerText = strValue;
                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    // Attributes are not part of ChildNodes, so the ShortID case matches only a
                    // child element of that name. placeNode ends as the last such child or the
                    // last Name: [Name, Feature] becomes [Name, Value, Feature], and [Feature]
                    // alone becomes [Value, Feature].
                    XmlNode placeNode = null;
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        switch (m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case TAG_NAME:
                            case ATT_SHORTID:
                                placeNode = m_xmlObj.ChildNodes.Item(i);
                                break;
                            // An existing Value keeps its position and has only its text replaced.
                            case TAG_VALUE:
                                m_xmlObj.ChildNodes.Item(i).InnerText = strValue;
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
        /// Inserts the feature's own element, so it must come from this surcharge's document,
        /// otherwise the insert throws and false is returned. Features are kept together after Name
        /// and Value, in call order: with [Name, Value, Feature A], a new B ends up after A. With
        /// bOverwrite false, a feature whose name is already present is still added as a second
        /// entry.
        /// </summary>
        public bool PutFeature(Feature feature,bool bOverwrite)
        {
            try
            {
                XmlElement xmlElem = (XmlElement)feature.FeatureXmlElement;
                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    //ustalić gdzie wstawiamy cechę
                    XmlNode featurePlaceNode = null;
                    XmlNode insertPlaceable = null;
                    // A full pass records featurePlaceNode as the last Name, ShortID or Value
                    // child and insertPlaceable as the last Feature child.
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        switch (m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case TAG_NAME:
                            case ATT_SHORTID:
                            case TAG_VALUE:
                                featurePlaceNode = m_xmlObj.ChildNodes.Item(i);
                                break;
                            case TAG_FEATURE:
                                insertPlaceable = m_xmlObj.ChildNodes.Item(i);
                                break;
                            default:
                                break;
                        }
                    }
                    if (insertPlaceable != null)//mamy cechy, wstawiamy po ostatniej
                    {
                        // The name lookup runs only when a Feature is already a direct child, and
                        // it checks Feature descendants at any depth. A match copies only the new
                        // InnerXml into the existing node, which keeps its own attributes, and the
                        // passed element is not inserted. Each Feature checked before a match
                        // needs a Name attribute, otherwise the method returns false.
                        if (bOverwrite)//jeżeli jest ustawione nadpisywanie to sprawdzimy czy cecha o takiej nazwie istnieje
                        {
                            foreach (XmlNode nodeTemp in ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_FEATURE))
                            {
                                if (nodeTemp.Attributes.GetNamedItem(ATT_NAME).InnerText == feature.GetName())
                                {
                                    nodeTemp.InnerXml = feature.FeatureXmlElement.InnerXml;
                                    return true;
                                }
                            }
                        }
                        // With no overwrite, or no matching name, the new Feature follows the last
                        // existing one.
                        m_xmlObj.InsertAfter(xmlElem, insertPlaceable);
                    }
                    else
                    {
                        if (featurePlaceNode != null)//mamy inny element, wstawiamy po nim
                        {
                            // With no Feature present, bOverwrite plays no part; the feature goes
                            // after the last Name or Value, or first when neither exists.
                            m_xmlObj.InsertAfter(xmlElem, featurePlaceNode);
                        }
                        else//wstawiamy w miejsce pierwszego elementu
                        {
                            m_xmlObj.InsertBefore(xmlElem, m_xmlObj.ChildNodes.Item(0));
                        }
                    }

                }
                else
                {
                    // An empty surcharge simply receives the feature as its only child.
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
        /// Pobiera nazwę narzutu
        /// </summary>
        /// <returns></returns>
        public string GetName()
        {
            try
            {
                // The first Name among all descendants, or "" with a stored message when there is
                // none.
                return ((XmlElement)this.m_xmlObj).GetElementsByTagName(TAG_NAME).Item(0).InnerText;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return "";
            }
        }

        /// <summary>
        /// Pobiera ShortID narzutu
        /// </summary>
        /// <returns></returns>
        public string GetShortID()
        {
            try
            {
                // A missing ShortID attribute makes GetNamedItem return null, which ends here as
                // "" with a stored message.
                return m_xmlObj.Attributes.GetNamedItem(ATT_SHORTID).InnerText;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return "";
            }
        }

        /// <summary>
        /// Pobiera Wartość narzutu
        /// </summary>
        /// <returns></returns>
        public string GetValue()
        {
            try
            {
                // The first Value among all descendants, or "" with a stored message when there is
                // none.
                return ((XmlElement)this.m_xmlObj).GetElementsByTagName(TAG_VALUE).Item(0).InnerText;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return "";
            }
        }

        /// <summary>
        /// The nIdx-th Feature descendant is handed to Feature.Create. A false result gives null;
        /// otherwise the feature's locator gets this surcharge's Locator and nIdx.
        /// </summary>
        public Feature GetFeature(int nIdx)
        {
            try
            {
                Feature feature = new Feature();
                if (!feature.Create(((XmlElement)this.m_xmlObj).GetElementsByTagName(TAG_FEATURE).Item(nIdx))) return null;
                feature.SetLocator(Locator, nIdx, TAG_FEATURE);
                return feature;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return null;
            }
        }
        public Feature GetFeature(string strNazwa)
        {
            try
            {
                // Here n is incremented before the locator is set, so the first match has n = 1 and
                // gets index 0, as in GetFeature(int).
                int n = 0;
                // Only direct children are scanned, and the Name attribute must equal strNazwa
                // exactly, case included. If nothing matches, null is returned. A Feature without
                // a Name attribute met before the match throws, and the method returns null.
                Feature feature = new Feature(m_xmlDoc, this.m_xmlObj);
                foreach (XmlNode nodeTemp in m_xmlObj.ChildNodes)
                {
                    if (nodeTemp.Name == TAG_FEATURE)
                    {
                        n++;
                        if (nodeTemp.Attributes.GetNamedItem("Name").InnerText == strNazwa)
                        {
                            feature.FeatureXmlElement = (XmlElement)nodeTemp;
                            feature.SetLocator(Locator, n - 1, TAG_FEATURE);
                            return feature;
                        }
                    }
                }
                return null;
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
