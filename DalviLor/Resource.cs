using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Globalization;

namespace DalviLor
{
    #region Resource class

    /*!
     * \ingroup classes
     *
     * \class DalviLor::Resource
     *
     * \brief Resource element class.
     */
    public class Resource : TalnoRo
    {
        #region Private members

        /*! LME type attribute name. */
        const string ATT_TYPE = "Type";
        /*! Resource ID attribute name. */
        const string ATT_ID = "ID";
        /*! Resource tag name. */
        const string TAG_RESOURCE = "Resource";
        /*! Resource name tag name. */
        const string TAG_NAME = "Name";
        /*! Unit of measure tag name. */
        const string TAG_UNITOFMEASURE = "UnitOfMeasure";
        /*! Price tag name. */
        const string TAG_PRICE = "Price";
        /*! VAT tag name. */
        const string TAG_VAT = "VAT";
        /*! Quantity tag name. */
        const string TAG_QUANTITY = "Quantity";
        /*! ExtantID tag name. */
        const string TAG_EXTANT = "ExtantID";
        /*! Symbol in supplier tag name. */
        const string TAG_SIS = "SymbolInSupplier";
        /*! Feature tag name. */
        const string TAG_FEATURE = "Feature";
        /*! Overheads tag name. */
        const string TAG_OVERHEADS = "Overheads";
        /*! Currency attribute name. */
        const string ATT_CURRENCY = "Currency";
        /*! Name attribute name. */
        const string ATT_NAME = "Name";
        #endregion

        #region Public members

        /*!
         * \brief
         * Puts a XML element of Resource class to resource's elements.
         */
        public XmlNode ResourceXmlElement
        {
            get
            {
                return this.m_xmlObj;
            }
            set { this.m_xmlObj = value; }
        }

        /*! 
         * \brief 
         * Puts a parent of the resource.
         * 
         * \param 
         * \return Parent.
         */
        public TalnoRo Parent
        {
            get
            {
                try
                {
                    // A nested resource sits straight inside the resource that holds it (PutResource);
                    // a column's resource sits inside a container element, so there the grandparent
                    // decides: a Column grandparent means it belongs to an overheads column.
                    XmlNode holder = this.m_xmlObj.ParentNode.Name == Resource.TAG_RESOURCE
                        ? this.m_xmlObj.ParentNode : this.m_xmlObj.ParentNode.ParentNode;
                    switch (holder.Name)
                    {
                        case Resource.TAG_RESOURCE:
                            Resource linkedResource = new Resource(this.m_xmlDoc);
                            linkedResource.Create(holder);
                            return linkedResource;
                        case "Column":
                            Column overheadsColumn = new Column(this.m_xmlDoc);
                            overheadsColumn.Create(holder);
                            return overheadsColumn;
                        default:
                            return null;
                    }
                }
                catch (Exception e)
                {
                    this.m_strLastError = e.Message;
                    return null;
                }
            }
        }

        /*
         * name : Resource
         * description : Konstruktor.
         * 
         * params ->
         * [input] XmlDocument parentDoc : dokument do którego przyporządkowany
         * będzie element Resource
         */
        public Resource(XmlDocument parentDoc)
        {
            this.m_xmlDoc = parentDoc;
            this.m_xmlObj = this.m_xmlDoc.CreateElement(Resource.TAG_RESOURCE);
        }

        /// <summary>
        /// Leaves the document and element unset; call one of the Create overloads before any Put
        /// or Get.
        /// </summary>
        public Resource()
        {

        }

        /*
         * name : Create
         * description : tworzy element w dokumencie przekazanym w parametrze.
         *
         * params ->
         * [input] XmlDocument parentDoc : dokument w którym tworzony
         * będzie element Resource
         *
         * returns -> 
         * true : sukces
         * false : porażka
         * po niepowodzeniu należy sprawdzić ostatni błąd - lastError
         */
        public bool Create(XmlDocument parentDoc)
        {
            try
            {
                this.m_xmlDoc = parentDoc;
                this.m_xmlObj = this.m_xmlDoc.CreateElement(Resource.TAG_RESOURCE);
                return true;
            }
            catch (Exception e)
            {
                this.m_strLastError = e.Message;
                return false;
            }
        }

        /*
         * name : Create
         * description : tworzy element w dokumencie ustawionym domyślnie.
         *
         * returns -> 
         * true : sukces
         * false : porażka
         * po niepowodzeniu należy sprawdzić ostatni błąd - lastError
         */
        public override bool Create()
        {
            try
            {
                // Needs a document to be set already; with the parameterless constructor this
                // throws, and the exception is turned into a false return.
                this.m_xmlObj = this.m_xmlDoc.CreateElement(Resource.TAG_RESOURCE);
                return true;
            }
            catch (Exception e)
            {
                this.m_strLastError = e.Message;
                return false;
            }
        }

        /*
         * name : Create
         * description : tworzy element na podstawie przekazanego węzła.
         *
         * params ->
         * [input] XmlNode resourceNode : węzeł na podstawie którego
         * tworzony będzie element Resource
         *
         * returns -> 
         * true : sukces
         * false : porażka
         * po niepowodzeniu należy sprawdzić ostatni błąd - lastError
         */
        public bool Create(XmlNode resourceNode)
        {
            try
            {
                //sprawdzenie czy argument funkcji jest pusty
                if (resourceNode == null)
                {
                    return false;
                }

                this.m_xmlDoc = resourceNode.OwnerDocument;
                this.m_xmlObj = resourceNode;

                return true;
            }
            catch (Exception e)
            {
                this.m_strLastError = e.Message;
                return false;
            }
        }

        /*
         * name : PutLMEType
         * description : wstawia typ zasobu.
         *
         * params ->
         * [input] LMEType lmeType : typ zasobu
         * 
         * returns ->
         * true : sukces
         * false : porażka
         */
        public bool PutLMEType(LMEType lmeType)
        {
            try
            {
                XmlAttribute xmlElemAttri = this.m_xmlDoc.CreateAttribute(Resource.ATT_TYPE);

                xmlElemAttri.InnerText = ConvertLME2String(lmeType);

                // Attributes.Append replaces an existing attribute with the same name, so calling
                // it again updates Type instead of duplicating it.
                this.m_xmlObj.Attributes.Append(xmlElemAttri);
                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        /*
         * name : PutID
         * description : wstawia identyfikator zasobu.
         *
         * params ->
         * [input] int nID : identyfikator zasobu
         * 
         * returns ->
         * true : sukces
         * false : porażka
         */
        public bool PutID(int nID)
        {
            try
            {
                XmlAttribute xmlElemAttri = this.m_xmlDoc.CreateAttribute(Resource.ATT_ID);

                // The ID is stored with an "r" prefix, for example 42 becomes "r42". GetID strips
                // exactly one leading character to read it back.
                xmlElemAttri.InnerText = "r" + nID.ToString();

                this.m_xmlObj.Attributes.Append(xmlElemAttri);
                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        /*
         * name : PutName
         * description : wstawia nazwę zasobu.
         * 
         * params ->
         * [input] string strName : nazwa
         * 
         * returns ->
         * true : sukces
         * false : porażka
         */
        public bool PutName(string strName)
        {
            try
            {
                XmlElement xmlElem = this.m_xmlDoc.CreateElement(Resource.TAG_NAME);

                xmlElem.InnerText = strName;

                // Child order is Name, UnitOfMeasure, Price, VAT, Quantity, ExtantID,
                // SymbolInSupplier, Feature*, Overheads, Resource*. Each Put method finds the last
                // preceding tag and inserts after it.
                if (this.m_xmlObj.ChildNodes.Count > 0)
                {
                    //chociaż i nazwa jak będzie wstawiana za każdym razem to i tak 
                    //tu pozostawiam, ponieważ może nie będzie istnieć w przyszłości
                    for (int index = 0; index < m_xmlObj.ChildNodes.Count; index++)
                    {
                        if (this.m_xmlObj.ChildNodes.Item(index).Name == Resource.TAG_NAME)
                        {
                            this.m_xmlObj.ChildNodes.Item(index).InnerText = strName;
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
         * name : PutUnitOfMeasure
         * description : wstawia jednostkę miary.
         * 
         * params ->
         * [input] string strUnitOfMeasure : jednostka miary
         * 
         * returns ->
         * true : sukces
         * false : porażka
         */
        public bool PutUnitOfMeasure(string strUnitOfMeasure)
        {
            try
            {
                XmlElement xmlElemUnitOfMeasure =
                    this.m_xmlDoc.CreateElement(Resource.TAG_UNITOFMEASURE);

                //wstawienie informacji
                xmlElemUnitOfMeasure.InnerText = strUnitOfMeasure;

                //jeżeli jakieś już istnieją to kolejność jest ważna
                if (this.m_xmlObj.ChildNodes.Count > 0)
                {
                    XmlNode xmlNameNode = null;
                    for (int index = 0; index < m_xmlObj.ChildNodes.Count; index++)
                    {
                        switch (m_xmlObj.ChildNodes.Item(index).Name)
                        {
                            case Resource.TAG_NAME:
                                {
                                    xmlNameNode = m_xmlObj.ChildNodes.Item(index);
                                    break;
                                }

                            case Resource.TAG_UNITOFMEASURE:
                                {
                                    this.m_xmlObj.ChildNodes.Item(index).InnerText = strUnitOfMeasure;
                                    return true;
                                }
                            default:
                                break;
                        }
                    }

                    //tu wstawiam dokladnie po węźle Name o ile taki istnieje
                    if (xmlNameNode != null)
                    {
                        this.m_xmlObj.InsertAfter(xmlElemUnitOfMeasure, xmlNameNode);
                    }
                    else
                    {
                        //kiedy nie ma Name wstaw na samym poczatku
                        this.m_xmlObj.InsertBefore(xmlElemUnitOfMeasure, this.m_xmlObj.ChildNodes.Item(0));
                    }
                }
                else
                {
                    this.m_xmlObj.AppendChild(xmlElemUnitOfMeasure);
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
         * name : PutPrice
         * description : wstawia cene jednostkową.
         *
         * params ->
         * [input] double dPrice : cena jednostkowa
         * [input] string strCurrency : waluta, w której znajduje się cena jednostkowa
         * 
         * returns ->
         * true : sukces
         * false : porażka
         */
        public bool PutPrice(double dPrice, string strCurrency)
        {
            try
            {
                XmlElement xmlElemPrice =
                    this.m_xmlDoc.CreateElement(Resource.TAG_PRICE);

                //wstawienie informacji
                xmlElemPrice.InnerText = dPrice.ToString().Replace(',', '.');

                //wstawienie informacji o walucie - atrybu

                XmlAttribute xmlElemAttri = this.m_xmlDoc.CreateAttribute(Resource.ATT_CURRENCY);

                xmlElemAttri.InnerText = strCurrency;

                xmlElemPrice.Attributes.Append(xmlElemAttri);

                //jeżeli jakieś już istnieją to kolejność jest ważna
                if (this.m_xmlObj.ChildNodes.Count > 0)
                {
                    XmlNode xmlUnitOfMeasureNode = null;
                    for (int index = 0; index < m_xmlObj.ChildNodes.Count; index++)
                    {
                        switch (m_xmlObj.ChildNodes.Item(index).Name)
                        {
                            case Resource.TAG_NAME:
                            // Only Name and UnitOfMeasure come before Price. The loop keeps the
                            // last one found, which is the node to insert after.
                            case Resource.TAG_UNITOFMEASURE:
                                {
                                    xmlUnitOfMeasureNode = m_xmlObj.ChildNodes.Item(index);
                                    break;
                                }

                            case Resource.TAG_PRICE:
                                {
                                    // An existing Price is replaced, with the Currency passed in
                                    // this call.
                                    this.m_xmlObj.ReplaceChild(xmlElemPrice, this.m_xmlObj.ChildNodes.Item(index));
                                    return true;
                                }

                            default:
                                break;
                        }
                    }

                    //tu wstawiam dokladnie po węźle UnitOfMeasure o ile taki istnieje
                    if (xmlUnitOfMeasureNode != null)
                    {
                        this.m_xmlObj.InsertAfter(xmlElemPrice, xmlUnitOfMeasureNode);
                    }
                    else
                    {
                        //kiedy nie ma UnitOfMeasure wstaw na samym poczatku
                        this.m_xmlObj.InsertBefore(xmlElemPrice, this.m_xmlObj.ChildNodes.Item(0));
                    }
                }
                else
                {
                    this.m_xmlObj.AppendChild(xmlElemPrice);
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
         * name : PutVAT
         * description : wstawia wartość VAT.
         *
         * params ->
         * [input] double dVAT : wartość VAT
         * 
         * returns ->
         * true : sukces
         * false : porażka
         */
        public bool PutVAT(double dVAT)
        {
            try
            {
                XmlElement xmlElemVAT =
                    this.m_xmlDoc.CreateElement(Resource.TAG_VAT);

                //wstawienie informacji
                xmlElemVAT.InnerText = dVAT.ToString().Replace(',', '.');
             
                //jeżeli jakieś już istnieją to kolejność jest ważna
                if (this.m_xmlObj.ChildNodes.Count > 0)
                {
                    XmlNode xmlPriceNode = null;
                    for (int index = 0; index < m_xmlObj.ChildNodes.Count; index++)
                    {
                        switch (m_xmlObj.ChildNodes.Item(index).Name)
                        {
                            case Resource.TAG_NAME:
                            case Resource.TAG_UNITOFMEASURE:
                            case Resource.TAG_PRICE:
                                {
                                    xmlPriceNode = m_xmlObj.ChildNodes.Item(index);
                                    break;
                                }

                            case Resource.TAG_VAT:
                                {
                                    this.m_xmlObj.ChildNodes.Item(index).InnerText = dVAT.ToString().Replace(',', '.');
                                    return true;
                                }

                            default:
                                break;
                        }
                    }

                    //tu wstawiam dokladnie po węźle Price o ile taki istnieje
                    if (xmlPriceNode != null)
                    {
                        this.m_xmlObj.InsertAfter(xmlElemVAT, xmlPriceNode);
                    }
                    else
                    {
                        //kiedy nie ma Price wstaw na samym poczatku
                        this.m_xmlObj.InsertBefore(xmlElemVAT, this.m_xmlObj.ChildNodes.Item(0));
                    }
                }
                else
                {
                    this.m_xmlObj.AppendChild(xmlElemVAT);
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
         * description : wstawia ilość zasobu.
         *
         * params ->
         * [input] double dQuantity : ilość zasobu
         * 
         * returns ->
         * true : sukces
         * false : porażka
         */
        public bool PutQuantity(double dQuantity)
        {
            try
            {
                XmlElement xmlElemQuantity =
                    this.m_xmlDoc.CreateElement(Resource.TAG_QUANTITY);

                //wstawienie informacji
                xmlElemQuantity.InnerText = dQuantity.ToString().Replace(',', '.');

                //jeżeli jakieś już istnieją to kolejność jest ważna
                if (this.m_xmlObj.ChildNodes.Count > 0)
                {
                    XmlNode xmlVATNode = null;
                    for (int index = 0; index < m_xmlObj.ChildNodes.Count; index++)
                    {
                        switch (m_xmlObj.ChildNodes.Item(index).Name)
                        {
                            case Resource.TAG_NAME:
                            case Resource.TAG_UNITOFMEASURE:
                            case Resource.TAG_PRICE:

                            // All four tags that come before Quantity fall through to the same
                            // case, so the last one found is the insertion point.
                            case Resource.TAG_VAT:
                                {
                                    xmlVATNode = m_xmlObj.ChildNodes.Item(index);
                                    break;
                                }

                            case Resource.TAG_QUANTITY:
                                {
                                    this.m_xmlObj.ChildNodes.Item(index).InnerText = dQuantity.ToString().Replace(',', '.');
                                    return true;
                                }

                            default:
                                break;
                        }
                    }

                    //tu wstawiam dokladnie po węźle VAT o ile taki istnieje
                    if (xmlVATNode != null)
                    {
                        this.m_xmlObj.InsertAfter(xmlElemQuantity, xmlVATNode);
                    }
                    else
                    {
                        //kiedy nie ma VAT wstaw na samym poczatku
                        this.m_xmlObj.InsertBefore(xmlElemQuantity, this.m_xmlObj.ChildNodes.Item(0));
                    }
                }
                else
                {
                    this.m_xmlObj.AppendChild(xmlElemQuantity);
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
         * name : PutExtantID
         * description : wstawia identyfikator ExtantID.
         *
         * params ->
         * [input] uint nExtantID : identyfikator ExtantID
         * 
         * returns ->
         * true : sukces
         * false : porażka
         */
        public bool PutExtantID(uint nExtantID)
        {
            try
            {
                XmlElement xmlElem = this.m_xmlDoc.CreateElement(Resource.TAG_EXTANT);

                //wstawienie informacji
                xmlElem.InnerText = nExtantID.ToString();

                //jeżeli jakieś już istnieją to kolejność jest ważna
                if (this.m_xmlObj.ChildNodes.Count > 0)
                {
                    XmlNode xmlNode = null;
                    for (int index = 0; index < m_xmlObj.ChildNodes.Count; index++)
                    {
                        switch (m_xmlObj.ChildNodes.Item(index).Name)
                        {
                            case Resource.TAG_NAME:
                            case Resource.TAG_UNITOFMEASURE:
                            case Resource.TAG_PRICE:
                            case Resource.TAG_VAT:
                            // SymbolInSupplier is not in this list. No method shown here writes
                            // that tag, so ExtantID is placed only relative to the earlier tags.
                            case Resource.TAG_QUANTITY:

                                {
                                    //w tym miejscu zależy mi na znalezieniu ostatniego węzła
                                    //w który się można wsadzić
                                    xmlNode = m_xmlObj.ChildNodes.Item(index);
                                    break;
                                }

                            case Resource.TAG_EXTANT:
                                {
                                    this.m_xmlObj.ChildNodes.Item(index).InnerText = nExtantID.ToString();
                                    return true;
                                }

                            default:
                                break;
                        }
                    }

                    //tu wstawiam dokladnie po węźle... o ile taki istnieje
                    if (xmlNode != null)
                    {
                        this.m_xmlObj.InsertAfter(xmlElem, xmlNode);
                    }
                    else
                    {
                        //kiedy nie ma tego typu węzła wstaw na samym poczatku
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
         * name : PutFeature
         * description : wstawia cechę, jeżeli cecha o podanej nazwie istnieje to otrzymuje nową wartość
         *
         * params ->
         * [input] string strName : nazwa cechy
         * [input] string strValue : wartość cechy
         * [input] bool bOverwrite : wartość logiczna - true - nadpisuj cechę o podanej nazwie, false - nie nadpisuj
         * 
         * returns ->
         * true : sukces
         * false : porażka
         */
        public bool PutFeature(string strName, string strValue, bool bOverwrite)
        {
            try
            {
                Feature feature = new Feature();

                // Feature builds its own element from this document; the element is not attached
                // until one of the insertions below.
                feature.Create(this.m_xmlDoc, this.m_xmlObj);
                feature.PutNameAndValue(strName, strValue);

                XmlElement xmlElemNew = (XmlElement)feature.FeatureXmlElement;

                //jeżeli jakieś już istnieją to kolejność jest ważna
                if (this.m_xmlObj.ChildNodes.Count > 0)
                {
                    XmlNode xmlNode = null;
                    XmlNode xmlFeatureNode = null;
                    for (int index = 0; index < m_xmlObj.ChildNodes.Count; index++)
                    {
                        switch (m_xmlObj.ChildNodes.Item(index).Name)
                        {
                            case Resource.TAG_NAME:
                            case Resource.TAG_UNITOFMEASURE:
                            case Resource.TAG_PRICE:
                            case Resource.TAG_VAT:
                            case Resource.TAG_QUANTITY:
                            case Resource.TAG_EXTANT:
                            case Resource.TAG_SIS:
                                {
                                    //w tym miejscu zależy mi na znalezieniu ostatniego węzła
                                    //w który się można wsadzić
                                    xmlNode = m_xmlObj.ChildNodes.Item(index);
                                    break;
                                }
                            // Keeps the last Feature so that a new feature goes after the existing
                            // ones and all features stay together.
                            case Resource.TAG_FEATURE:
                                {
                                    xmlFeatureNode = m_xmlObj.ChildNodes.Item(index);
                                    break;
                                }

                            default:
                                break;
                        }

                    }
                    //tu wstawiam dokladnie po feature funkcja dziala tak, ze nadpisuje i jednoczesnie zastepuje 
                    //feature nowym o danej nazwie
                    //o ile taki istnieje
                    if (xmlFeatureNode != null)
                    {
                        if (bOverwrite == true)
                        {
                            //przeszukuje w celu znalezienia feature'a o wybranej nazwie
                            foreach ( XmlNode node in this.m_xmlObj.SelectNodes(Resource.TAG_FEATURE) )
                            {
                                //jeżeli zgadza się nazwa to zamienia
                                if (node.Attributes.GetNamedItem(Resource.ATT_NAME).InnerText == strName)
                                {
                                    node.InnerXml = xmlElemNew.InnerXml;
                                    return true;
                                }
                            }
                        }

                        // Reached when nothing matched or overwriting is off, so duplicates of the
                        // same name can exist.
                        this.m_xmlObj.InsertAfter(xmlElemNew, xmlFeatureNode);
                    }
                    else
                    {
                        if (xmlNode != null)
                        {
                            this.m_xmlObj.InsertAfter(xmlElemNew, xmlNode);
                        }
                        else
                        {
                            //kiedy nie ma tego typu węzła wstaw na samym poczatku
                            this.m_xmlObj.InsertBefore(xmlElemNew, this.m_xmlObj.ChildNodes.Item(0));
                        }
                    }
                }
                else
                {
                    this.m_xmlObj.AppendChild(xmlElemNew);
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
      * name : PutOverheads
      * description : wstawia informacje o narzutach, kosztach pośrednich.
      * 
      * params ->
      * [input] Overheads overheads : obiekt aktualnie załadowany
      * 
      * returns ->
      * true : sukces
      * false : porażka
      */
        public bool PutOverheads(Overheads overheads)
        {
            try
            {
                //jeżeli jakieś już istnieją to kolejność jest ważna
                if (this.m_xmlObj.ChildNodes.Count > 0)
                {
                    XmlNode xmlNode = null;
                    for (int index = 0; index < m_xmlObj.ChildNodes.Count; index++)
                    {
                        switch (m_xmlObj.ChildNodes.Item(index).Name)
                        {
                            case Resource.TAG_NAME:
                            case Resource.TAG_UNITOFMEASURE:
                            case Resource.TAG_PRICE:
                            case Resource.TAG_VAT:
                            case Resource.TAG_QUANTITY:
                            case Resource.TAG_EXTANT:
                            case Resource.TAG_SIS:
                            case Resource.TAG_FEATURE:
                                {
                                    //w tym miejscu zależy mi na znalezieniu ostatniego węzła
                                    //w który się można wsadzić
                                    xmlNode = m_xmlObj.ChildNodes.Item(index);
                                    break;
                                }

                            case Resource.TAG_OVERHEADS:
                                {
                                    // An existing Overheads element keeps its place and
                                    // attributes; only its content is copied from the argument.
                                    this.m_xmlObj.ChildNodes.Item(index).InnerXml = overheads.OverheadsXmlElement.InnerXml;
                                    return true;
                                }

                            default:
                                break;
                        }
                    }

                    //tu wstawiam dokladnie po węźle... o ile taki istnieje
                    if (xmlNode != null)
                    {
                        // The argument's own element is inserted, which moves it if it already has
                        // a parent. It must belong to this document, or the insert throws and the
                        // call returns false.
                        this.m_xmlObj.InsertAfter(overheads.OverheadsXmlElement, xmlNode);
                    }
                    else
                    {
                        //kiedy nie ma tego typu węzła wstaw na samym poczatku
                        this.m_xmlObj.InsertBefore(overheads.OverheadsXmlElement, this.m_xmlObj.ChildNodes.Item(0));
                    }
                }
                else
                {
                    this.m_xmlObj.AppendChild(overheads.OverheadsXmlElement);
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
         * name : PutResource
         * description : wstawia element o klasie Resource do elementów zasobu.
         * 
         * params ->
         * [input] Resource res : obiekt Resource
         * 
         * returns ->
         * true : sukces
         * false : porażka
         */
        public bool PutResource(Resource res)
        {
            try
            {
                //jeżeli jakieś już istnieją to kolejność jest ważna
                if (this.m_xmlObj.ChildNodes.Count > 0)
                {
                    XmlNode xmlNode = null;
                    for (int index = 0; index < m_xmlObj.ChildNodes.Count; index++)
                    {
                        switch (m_xmlObj.ChildNodes.Item(index).Name)
                        {
                            case Resource.TAG_NAME:
                            case Resource.TAG_UNITOFMEASURE:
                            case Resource.TAG_PRICE:
                            case Resource.TAG_VAT:
                            case Resource.TAG_QUANTITY:
                            case Resource.TAG_EXTANT:
                            case Resource.TAG_SIS:
                            case Resource.TAG_FEATURE:
                            case Resource.TAG_OVERHEADS:
                            // Resource is in the list, so each new child resource goes after the
                            // last existing one and keeps the order of addition.
                            case Resource.TAG_RESOURCE:
                                {
                                    //w tym miejscu zależy mi na znalezieniu ostatniego węzła
                                    //w który się można wsadzić
                                    xmlNode = m_xmlObj.ChildNodes.Item(index);
                                    break;
                                }

                            default:
                                break;
                        }
                    }

                    //tu wstawiam dokladnie po węźle... o ile taki istnieje
                    if (xmlNode != null)
                    {
                        this.m_xmlObj.InsertAfter(res.ResourceXmlElement, xmlNode);
                    }
                    else
                    {
                        //kiedy nie ma tego typu węzła wstaw na samym poczatku
                        this.m_xmlObj.InsertBefore(res.ResourceXmlElement, this.m_xmlObj.ChildNodes.Item(0));
                    }
                }
                else
                {
                    this.m_xmlObj.AppendChild(res.ResourceXmlElement);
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
         * name : GetLMEType
         * description : Funkcja zwraca typ zasobu.
         * 
         * returns ->
         * LMEType : typ zasobu
         */
        public LMEType GetLMEType()
        {
            try
            {
                // A missing Type attribute or an unknown value ends in the catch, which gives
                // Other.
                return ConvertString2LMEType
                    (this.m_xmlObj.Attributes.GetNamedItem(Resource.ATT_TYPE).InnerText);
            }
            catch (Exception e)
            {
                this.m_strLastError = e.Message;
                return LMEType.Other;
            }
        }

        /*
         * name : GetName
         * description : Funkcja zwraca nazwe zasobu
         * 
         * returns ->
         * string : nazwa zasobu
         */
        public string GetName()
        {
            try
            {
                return (((XmlElement)this.m_xmlObj).GetElementsByTagName(Resource.TAG_NAME)).Item(0).InnerText;

            }
            catch (Exception e)
            {
                this.m_strLastError = e.Message;
                return "";
            }
        }

        /*
         * name : GetUnitOfMeasure
         * description : Funkcja zwraca jednostkę miary
         * 
         * returns ->
         * string : jednostka miary
         */
        public string GetUnitOfMeasure()
        {
            try
            {
                return (((XmlElement)this.m_xmlObj).GetElementsByTagName(Resource.TAG_UNITOFMEASURE)).Item(0).InnerText;
            }
            catch (Exception e)
            {
                this.m_strLastError = e.Message;
                return "";
            }
        }

        /*
         * name : GetPrice
         * description : Funkcja zwraca cenę jednostkową
         * 
         * returns ->
         * double : cena jednostkowa
         */
        public double GetPrice()
        {
            try
            {
                System.Xml.XmlNodeList priceNodeList = (((System.Xml.XmlElement)this.m_xmlObj).GetElementsByTagName(Resource.TAG_PRICE));

                // No Price gives 0 without setting the last error, unlike GetVAT and GetQuantity,
                // which reach 0 through the exception.
                if (priceNodeList.Count > 0)
                {
                    return Convert.ToDouble(
                        priceNodeList.Item(0).InnerText.Replace(
                        ".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception e)
            {
                this.m_strLastError = e.Message;
                return 0;
            }
        }

        /// <summary>
        /// Returns an empty string when there is no Price element or no Currency attribute.
        /// </summary>
        public string GetPriceCurrency()
        {
            try
            {
               if (this.m_xmlObj is XmlElement)
                {
                    if ((this.m_xmlObj as XmlElement).GetElementsByTagName(
                        Resource.TAG_PRICE).Count > 0)
                    {
                        XmlNode currencyNode = (this.m_xmlObj as XmlElement).GetElementsByTagName(
                            Resource.TAG_PRICE).Item(0).Attributes.GetNamedItem(Resource.ATT_CURRENCY);

                        if(currencyNode != null)
                        {
                            return currencyNode.InnerText;
                        }
                    }
                }


                return string.Empty;
            }
            catch (Exception e)
            {
                this.m_strLastError = e.Message;
                return "";
            }
        }

        /*
         * name : GetVAT
         * description : Funkcja zwraca wartość VAT
         * 
         * returns ->
         * double : wartość VAT
         */
        public double GetVAT()
        {
            try
            {
                return Convert.ToDouble(
                    (((XmlElement)this.m_xmlObj).GetElementsByTagName(Resource.TAG_VAT)).Item(0).InnerText.Replace(
                    ".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
            }
            catch (Exception e)
            {
                this.m_strLastError = e.Message;
                return 0;
            }
        }

        /*
         * name : GetQuantity
         * description : Funkcja zwraca ilość zasobu
         * 
         * returns ->
         * double : ilość zasobu
         */
        public double GetQuantity()
        {
            try
            {
                return Convert.ToDouble(
                    (((XmlElement)this.m_xmlObj).GetElementsByTagName(Resource.TAG_QUANTITY)).Item(0).InnerText.Replace(
                    ".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
            }
            catch (Exception e)
            {
                this.m_strLastError = e.Message;
                return 0;
            }
        }

        /*
         * name : GetID
         * description : Funkcja zwraca identyfikator zasobu
         * 
         * returns ->
         * int : identyfikator zasobu
         */
        public int GetID()
        {
            try
            {
                // Removes the "r" prefix added by PutID, so "r42" reads as 42. A missing attribute
                // or a non-numeric rest gives 0.
                return Convert.ToInt32(
                    this.m_xmlObj.Attributes.GetNamedItem(Resource.ATT_ID).InnerText.Remove(0,1));
            }
            catch (Exception e)
            {
                this.m_strLastError = e.Message;
                return 0;
            }
        }

        /*
         * name : GetExtantID
         * description : Funkcja zwraca identyfikator ExtantID zasobu
         * 
         * returns ->
         * uint : identyfikator ExtantID zasobu
         */
        public uint GetExtantID()
        {
            try
            {
                System.Xml.XmlNodeList extantNodeList = 
                    (((XmlElement)this.m_xmlObj).GetElementsByTagName(Resource.TAG_EXTANT));

                if (extantNodeList.Count > 0)
                {
                    return Convert.ToUInt32(extantNodeList.Item(0).InnerText);
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception e)
            {
                this.m_strLastError = e.Message;
                return 0;
            }
        }

        /*
         * name : FeatureCount
         * description : Funkcja zwraca ilość cech
         * 
         * returns ->
         * int : ilość cech
         */
        public int FeatureCount()
        {
            try
            {
                return this.m_xmlObj.SelectNodes(Resource.TAG_FEATURE).Count;
            }
            catch (Exception e)
            {
                this.m_strLastError = e.Message;
                return 0;
            }
        }

        /*
         * name : GetFeature
         * description : Funkcja zwraca element o klasie feature na podstawie indeksu
         *
         * params ->
         * int nIdx : indeks cechy
         * 
         * returns ->
         * Feature : właściwość
         */
        public Feature GetFeature(int nIdx)
        {
            try
            {
                // tworze wezel rezprezentujacy tag o nazwie feature
                XmlNode tempNode = null;

                //tworze obiekt klasy feature w celu stworzenia obiektu xml i zwrocenia go
                Feature retFeature = new Feature();

                // The index counts this resource's own Feature elements. An index out of range
                // gives a null node, Create rejects it, and null is returned.
                tempNode = this.m_xmlObj.SelectNodes(Resource.TAG_FEATURE).Item(nIdx);
                
                //sprawdzam na przypadek gdy nie udalo sie stworzyc obiektu
                if ( retFeature.Create(tempNode) == false )
                {
                    return null;
                }

                retFeature.SetLocator(Locator, nIdx, TAG_FEATURE);

                return retFeature;
            }
            catch (Exception e)
            {
                this.m_strLastError = e.Message;
                return null;
            }
        }

        /*
         * name : GetFeature
         * description : Funkcja zwraca klasę Feature na podstawie zadanej nazwy
         * 
         * returns ->
         * Feature : cecha
         */
        public Feature GetFeature(string strNazwa)
        {
            try
            {
                int nIdx = 0;
                // Direct children only, as in GetFeature(int). The counter is advanced before the
                // match, so it counts from 1 and one less is the locator index.
                Feature retFeature = new Feature(m_xmlDoc, m_xmlObj);
                foreach (XmlNode it in this.m_xmlObj.ChildNodes)
                {
                    if (it.Name == Resource.TAG_FEATURE)
                    {
                        nIdx++;

                        // A Feature element without a Name attribute throws here, and the call
                        // returns null.
                        if (it.Attributes.GetNamedItem(Resource.ATT_NAME).InnerText == strNazwa)
                        {
                            retFeature.FeatureXmlElement = (XmlElement)it;
                            retFeature.SetLocator(Locator, nIdx - 1, TAG_FEATURE);
                            return retFeature;
                        }
                    }
                }

                return null;
            }
            catch (Exception e)
            {
                this.m_strLastError = e.Message;
                return null;
            }
        }

        /*
         * name : GetOverheads
         * description : Funkcja zwraca informację o narzutach, kosztach pośrednich
         * 
         * returns ->
         * Overheads : informacje o narzutach, kosztach pośrednich
         */
        public Overheads GetOverheads()
        {
            try
            {
                // tworze wezel rezprezentujacy tag o nazwie overheads
                XmlNode tempNode = null;

                //tworze obiekt klasy overheads w celu stworzenia obiektu xml i zwrocenia go
                Overheads retOverheads = new Overheads();

                tempNode = (((XmlElement)this.m_xmlObj).GetElementsByTagName
                    (Resource.TAG_OVERHEADS)).Item(0);

                //sprawdzam na przypadek gdy nie udalo sie stworzyc obiektu
                if (retOverheads.Create(tempNode) == false)
                {
                    return null;
                }

                retOverheads.SetLocator(Locator, 0, TAG_OVERHEADS);

                return retOverheads;
            }
            catch (Exception e)
            {
                this.m_strLastError = e.Message;
                return null;
            }
        }

        /*
         * name : GetResource
         * description : Funkcja zwraca element o klasie Resource na podstawie indeksu
         *
         * params ->
         * int nIdx : indeks zasobu
         * 
         * returns ->
         * Resource : zasób
         */
        public Resource GetResource(int nIdx)
        {
            try
            {
                // tworze wezel rezprezentujacy tag o nazwie resource
                XmlNode tempNode = null;

                //tworze obiekt klasy resource w celu stworzenia obiektu xml i zwrocenia go
                Resource retResource = new Resource();

                // Index 0 is the first Resource child of this one.
                tempNode = this.m_xmlObj.SelectNodes(Resource.TAG_RESOURCE).Item(nIdx);

                //sprawdzam na przypadek gdy nie udalo sie stworzyc obiektu
                if (retResource.Create(tempNode) == false)
                {
                    return null;
                }

                retResource.SetLocator(Locator, nIdx, TAG_RESOURCE);

                return retResource;
            }
            catch (Exception e)
            {
                this.m_strLastError = e.Message;
                return null;
            }
        }

        /*
        * description : Funkcja zwraca wezel dokumentu odszukany za pomoca wyrazenia XPath
        * 
        * params ->
        * [input] string strXPath : ciag zawierajacy wyrazenie XPath w postaci znakowej
        * 
        * returns ->
        * XmlNode : odszukany element wezla w postaci obiektu klasy XmlNode, 
        * null jesli nie powiodla sie seria operacji
        */
        public XmlNode GetNode(string strXPath)
        {
            NodeFindData findData = new NodeFindData();

            //w przypadku nie stworzenia elementu resource trzeba szukac we wszystkim
            if (this.m_xmlObj == null)
            {
                // Without an element of its own, the search runs over the whole document.
                findData.node = this.m_xmlDoc;
            }
            else
            {
                findData.node = this.m_xmlObj;
            }
            
            //przypisanie wszystkich przestrzeni nazw, prefiksow aby przeszukiwac zasoby jak i narzuty
            findData.strPrefixes = new string[] { "ovColumn", "resource" };
            // Each prefix matches the namespace at the same position, so the XPath expression can
            // use ovColumn: and resource: names.
            findData.strNamespaces = new string[] { "urn:CYSATOR3overheadsColumnBASE", "urn:CYSATOR3resourceBASE" };

            //szukanie wezla, zwracane jest rowniez NULL kiedy wyrazenie tak sie ocenia
            return GetNodeByXPath(findData, strXPath);
        }

        /*
        * name : Remove
        * description : Wymazywanie aktualnego wezla z przypisanego wezla-rodzica. Wykorzystuje 
        * metode biblioteki XML. Kiedy ten wezel nie posiada braci, usuwany jest caly wezel-rodzic
        *
        * returns ->
        * true : sukces
        * false : porażka
        */
        public override bool Remove()
        {
            try
            {
                //kiedy wezel posiada przydzielony wezel nastepny lub poprzedni
                //to trzeba przeprowadzic pelna procedure usuwania, nie mozna tego robic juz na samym obiekcie
                if ( this.m_xmlObj.NextSibling == null && this.m_xmlObj.PreviousSibling == null )
                {
                    this.m_xmlObj.ParentNode.ParentNode.RemoveChild(this.m_xmlObj.ParentNode);
                    return true;
                }
                else
                {
                    return base.Remove();
                }
            }
            catch (Exception e)
            {
                this.m_strLastError = e.Message;
                return false;
            }
        }

        #endregion
    }

    #endregion
}
