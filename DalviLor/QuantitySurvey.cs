using System;
using System.Xml;
using System.Globalization;

namespace DalviLor
{
    #region QuantitySurvey class

    /*!
     * \ingroup classes
     *
     * \class DalviLor::QuantitySurvey
     *
     * \brief QuantitySurvey element class.
     */
    public class QuantitySurvey : TalnoRo
    {
        #region Private members

        /*! QuantitySurvey tag name. */
        private  const string TAG_QUANTITYSURVEY = "QuantitySurvey";
        /*! Measurement unit tag name. */
        private  const string TAG_UNIT = "Unit";
        /*! Quantity tag name. */
        private  const string TAG_QUANTITY = "Quantity";
        /*! Mathematical expression tag name. */
        private  const string TAG_EXPRESSION = "Expression";
        private XmlNode m_xmlParentNode;
        #endregion

        #region Public members

        /*!
         * \brief
         * Puts a XML element of QuantitySurvey class to measure's elements.
         */
        public XmlNode QuantitySurveyXmlElement
        {
            get
            {
                return m_xmlObj;
            }
            set
            {
                m_xmlObj = value;
            }
        }
        /*
         * name : QuantitySurvey
         * description : Konstruktor.
         * 
         * params ->
         * [input] XmlDocument parentDoc : dokument do którego przyporządkowany
         * będzie element QuantitySurvey
         * XmlNode parent : węzeł rodzica elementu QuantitySurvey
         */
        public QuantitySurvey(XmlDocument parentDoc, XmlNode parent)
        {
            // The parent node is stored here but never read in this class.
            this.m_xmlParentNode = parent;
            this.m_xmlDoc = parentDoc;
            this.m_xmlObj = this.m_xmlDoc.CreateElement(QuantitySurvey.TAG_QUANTITYSURVEY);
        }

        /// <summary>
        /// The new element is created in the document but not attached to it; the caller must
        /// insert QuantitySurveyXmlElement where it belongs.
        /// </summary>
        public QuantitySurvey(XmlDocument parentDoc)
        {
            this.m_xmlDoc = parentDoc;
            this.m_xmlObj = this.m_xmlDoc.CreateElement(QuantitySurvey.TAG_QUANTITYSURVEY);
        }

        /// <summary>
        /// Leaves both the document and the element unset, so every Put and Get call fails until
        /// Create(XmlNode) supplies an element, and Put calls also need a document.
        /// </summary>
        public QuantitySurvey()
        {

        }


        /*
         * name : Create
         * description : tworzy element na podstawie przekazanego węzła.
         *
         * params ->
         * [input] XmlNode quantitySurveyNode : węzeł na podstawie którego
         * tworzony będzie element QuantitySurvey
         *
         * returns -> 
         * true : sukces
         * false : porażka
         * po niepowodzeniu należy sprawdzić ostatni błąd - lastError
         */
        public bool Create(XmlNode quantitySurveyNode)
        {
            try
            {
                //sprawdzenie czy argument funkcji jest pusty
                if (quantitySurveyNode == null)
                {
                    return false;
                }

                // The given node is wrapped, not copied, so later Put calls change the caller's
                // tree directly.
                this.m_xmlDoc = quantitySurveyNode.OwnerDocument;
                this.m_xmlObj = quantitySurveyNode;

                return true;
            }
            catch (Exception e)
            {
                this.m_strLastError = e.Message;
                return false;
            }
        }

        /*
         * name : PutUnit
         * description : wstawia miarę bazową. Istnieje domyślne miara bazowa, jeżli jest potrzeba zmiany to tutaj.
         * 
         * params ->
         * [input] string strUnit : jednostka miary
         * 
         * returns ->
         * true : sukces
         * false : porażka
         */
        public bool PutUnit(string strUnit)
        {
            try
            {
                XmlElement xmlElem = this.m_xmlDoc.CreateElement(QuantitySurvey.TAG_UNIT);

                xmlElem.InnerText = strUnit;

                // Child order is Unit, Quantity, Expression. Each Put first reuses an existing
                // element of its own tag, so calling it twice updates the value instead of adding
                // a second element.
                if (this.m_xmlObj.ChildNodes.Count > 0)
                {
                    for (int index = 0; index < m_xmlObj.ChildNodes.Count; index++)
                    {
                        if (this.m_xmlObj.ChildNodes.Item(index).Name == QuantitySurvey.TAG_UNIT)
                        {
                            this.m_xmlObj.ChildNodes.Item(index).InnerText = strUnit;
                            return true;
                        }
                    }
                    //wstawiam na pozycji zerowej, poniewaz w kazdej innej chciec mi sie nie dalo
                    this.m_xmlObj.InsertBefore(xmlElem, this.m_xmlObj.ChildNodes.Item(0));
                }
                else
                {
                    this.m_xmlObj.AppendChild(xmlElem);
                }

                return true;
            }
            catch (Exception e)
            {
                this.m_strLastError = e.Message;
                return false;
            }
        }


        /*
         * name : PutQuantity
         * description : wstawia wielkość pomiaru.
         *
         * params ->
         * [input] double dQuantity : wielkość pomiaru
         * 
         * returns ->
         * true : sukces
         * false : porażka
         */
        public bool PutQuantity(double dQuantity)
        {
            try
            {
                XmlElement xmlElem = this.m_xmlDoc.CreateElement(QuantitySurvey.TAG_QUANTITY);

                // The text is formatted with the current culture and any comma is turned into a
                // dot, so 3,5 under a comma culture is written as "3.5". Group separators are not
                // removed.
                xmlElem.InnerText = dQuantity.ToString().Replace(',', '.');

                //jeżeli jakieś już istnieją to kolejność jest ważna
                if (this.m_xmlObj.ChildNodes.Count > 0)
                {
                    XmlNode xmlUnitNode = null;
                    for (int index = 0; index < m_xmlObj.ChildNodes.Count; index++)
                    {
                        switch (m_xmlObj.ChildNodes.Item(index).Name)
                        {
                            // Remembers the Unit node so that a new Quantity goes right after it.
                            // If there is no Unit, Quantity becomes the first child.
                            case QuantitySurvey.TAG_UNIT:
                                {
                                    xmlUnitNode = m_xmlObj.ChildNodes.Item(index);
                                    break;
                                }
                            case QuantitySurvey.TAG_QUANTITY:
                                {
                                    // Only the text is replaced; the element keeps its current
                                    // position.
                                    this.m_xmlObj.ChildNodes.Item(index).InnerText = dQuantity.ToString().Replace(',', '.');
                                    return true;
                                }
                                
                            default:
                                break;
                        }
                    }

                    //tu wstawiam dokladnie po węźle Unit o ile taki istnieje
                    if (xmlUnitNode != null)
                    {
                        this.m_xmlObj.InsertAfter(xmlElem, xmlUnitNode);
                    }
                    else
                    {
                        //kiedy nie ma Unit wstaw na samym poczatku
                        this.m_xmlObj.InsertBefore(xmlElem, this.m_xmlObj.ChildNodes.Item(0));
                    }
                }
                else
                {
                    this.m_xmlObj.AppendChild(xmlElem);
                }

                return true;
            }
            catch (Exception e)
            {
                this.m_strLastError = e.Message;
                return false;
            }
        }

        /*
         * name : PutExpression
         * description : wstawia wyrażenie matematyczne obliczające wielkość pomiaru.
         * 
         * params ->
         * [input] string strExpression : wymiarujące wyrażenie matematyczne
         * 
         * returns ->
         * true : sukces
         * false : porażka
         */
        public bool PutExpression(string strExpression)
        {
            try
            {
                XmlElement xmlElement = this.m_xmlDoc.CreateElement(QuantitySurvey.TAG_EXPRESSION);

                xmlElement.InnerText = strExpression;

                //jeżeli jakieś już istnieją to kolejność jest ważna
                if (this.m_xmlObj.ChildNodes.Count > 0)
                {
                    XmlNode xmlQuantityNode = null;
                    for (int index = 0; index < m_xmlObj.ChildNodes.Count; index++)
                    {
                        switch (m_xmlObj.ChildNodes.Item(index).Name)
                        {
                            case QuantitySurvey.TAG_UNIT:
                            // Both Unit and Quantity come before Expression, so the last one seen
                            // is the node to insert after. With Unit and Quantity present,
                            // Expression goes after Quantity.
                            case QuantitySurvey.TAG_QUANTITY:
                                {
                                    xmlQuantityNode = m_xmlObj.ChildNodes.Item(index);
                                    break;
                                }

                            case QuantitySurvey.TAG_EXPRESSION:
                                {
                                    this.m_xmlObj.ChildNodes.Item(index).InnerText = strExpression;
                                    return true;
                                }
                            default:
                                break;
                        }
                    }

                    //tu wstawiam dokladnie po ostatnim z węzłów Unit lub Quantity o ile taki istnieje
                    if (xmlQuantityNode != null)
                    {
                        this.m_xmlObj.InsertAfter(xmlElement, xmlQuantityNode);
                    }
                    else
                    {
                        //kiedy nie ma węzła Unit ani Quantity to wstaw na samym poczatku
                        this.m_xmlObj.InsertBefore(xmlElement, this.m_xmlObj.ChildNodes.Item(0));
                    }
                }
                else
                {
                    this.m_xmlObj.AppendChild(xmlElement);
                }

                return true;
            }
            catch (Exception e)
            {
                this.m_strLastError = e.Message;
                return false;
            }
        }

        /*
         * name : GetUnit
         * description : pobiera miarę bazową.
         * 
         * returns ->
         * string : miara bazowa
         */
        public string GetUnit()
        {
            try
            {
                // GetElementsByTagName searches all descendants, not only direct children. If no
                // Unit exists, Item(0) is null, the exception is caught, and an empty string is
                // returned with the error stored.
                return (((XmlElement)this.m_xmlObj).GetElementsByTagName(QuantitySurvey.TAG_UNIT)).Item(0).InnerText;
            }
            catch (Exception e)
            {
                this.m_strLastError = e.Message;
                return "";
            }
        }

        /*
         * name : GetQuantity
         * description : pobiera wielkość pomiaru.
         * 
         * returns ->
         * double : wielkość pomiaru
         */
        public double GetQuantity()
        {
            try
            {
                return Convert.ToDouble(((XmlElement)this.m_xmlObj).GetElementsByTagName(QuantitySurvey.TAG_QUANTITY).Item(0).
                    InnerText.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
            }
            catch (Exception e)
            {
                this.m_strLastError = e.Message;
                return 0;
            }
        }

        /*
         * name : GetExpression
         * description : pobiera wymiarujące wyrażenie matematyczne.
         * 
         * returns ->
         * string : wymiarujące wyrażenie matematyczne
         */
        public string GetExpression()
        {
            try
            {
                return ((XmlElement)this.m_xmlObj).GetElementsByTagName(QuantitySurvey.TAG_EXPRESSION).Item(0).InnerText;
            }
            catch (Exception e)
            {
                this.m_strLastError = e.Message;
                return "";
            }
        }

        #endregion
    }

    #endregion
}
