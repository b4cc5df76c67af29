/*
 * Builds and reads a Summary XML element of cost totals inside an XmlDocument, and keeps its child
 * elements in a fixed order. Each Put method writes one value: it scans the element's children and
 * either updates a matching child (same tag, or same ShortID or Feature Name for the repeatable
 * kinds) or inserts a new child after the last child whose tag comes earlier in the order, or in
 * front of all children when there is none. Get methods search descendants by tag name and parse
 * the text back to double, reporting failure as 0 or null with a message in m_strLastError. All
 * methods share m_xmlDoc and m_xmlObj, which a constructor or Create must set before any Put or
 * Get call.
 */
using System;
using System.Xml;

namespace DalviLor
{
    /// <summary>
    /// Create and each Put and Get method catch every exception, store its message in
    /// m_strLastError and return false, 0, an empty string or null instead of throwing.
    /// </summary>
    public class Summary : TalnoRo
    {
        private const string TAG_SUMMARY = "Summary";

        /// <summary>
        /// The order of the tag constants below is the order the Put methods keep among children:
        /// Labour, Material, Equipment, AllDirectCost, then SurchargeValue and SurchargePerUnit
        /// entries, then Simple, All, SurchargeVAT, AllGross, and Feature entries last.
        /// </summary>
        private const string TAG_LABOUR = "Labour";
        private const string TAG_MATERIAL = "Material";
        private const string TAG_EQUIPMENT = "Equipment";
        private const string TAG_ALLDIRECTCOST = "AllDirectCost";
        private const string TAG_SURCHARGE = "Surcharge";

        private const string TAG_SIMPLE = "Simple";
        private const string TAG_ALL = "All";
        private const string TAG_SURCHARGEVAT = "SurchargeVAT";
        private const string TAG_ALLGROSS = "AllGross";

        private const string TAG_FEATURE = "Feature";

        /// <summary>
        /// Name picks out a Feature child in PutFeature and GetFeature(string); ShortID tells apart
        /// the SurchargeValue and SurchargePerUnit entries, of which there can be several.
        /// </summary>
        private const string ATT_NAME = "Name";
        private const string ATT_SHORTID = "ShortID";

        /// <summary>
        /// Nazwy Tagów przeniesione z Analizy out bo tak będzie lepiej działało zwłaszcza 
        ///  ciągłośc integracji w wersjach rozwojowych
        /// </summary>
        private const string TAG_SURCHARGEVALUE = "SurchargeValue";
        private const string TAG_SURCHARGEPERUNIT = "SurchargePerUnit";

        private XmlNode m_xmlParentNode;
        /// <summary>
        /// Exposes m_xmlObj directly; setting it does not change m_xmlDoc, so a node from a
        /// different document makes later Put calls fail, because their new nodes belong to
        /// m_xmlDoc.
        /// </summary>
        public XmlNode SummaryXmlElement { get{ return m_xmlObj; }set { m_xmlObj = value; } }

        /// <summary>
        /// Konstruktor gdy mam obiekt
        /// </summary>
        public Summary(XmlDocument parentDoc, XmlNode parent)
        {
            m_xmlParentNode = parent;
            m_xmlDoc = parentDoc;
            // CreateElement gives a node that is not yet in the tree; it shows up in the document
            // only after a caller appends SummaryXmlElement somewhere.
            m_xmlObj = m_xmlDoc.CreateElement(TAG_SUMMARY);
        }

        /// <summary>
        /// Same as the constructor above but without a parent node; the new Summary element is
        /// again detached until a caller inserts it.
        /// </summary>
        public Summary(XmlDocument parentDoc)
        {

            m_xmlDoc = parentDoc;
            m_xmlObj = m_xmlDoc.CreateElement(TAG_SUMMARY);
        }

        /// <summary>
        /// Sets neither m_xmlDoc nor m_xmlObj itself; Create is the method in this class that binds
        /// both to an existing node.
        /// </summary>
        public Summary() : base()
        {
        }

        /// <summary>
        /// Binds this object to an existing Summary node and its document. A null node returns
        /// false and leaves the current node unchanged.
        /// </summary>
        public bool Create(XmlNode summaryNode)
        {
            try
            {

                if (summaryNode == null)
                {
                    return false;
                }
                // The document is taken from the node so that later CreateElement calls build
                // nodes that can be inserted under this node.
                this.m_xmlDoc = summaryNode.OwnerDocument;
                this.m_xmlObj = summaryNode;
                return true;
            }
            catch (Exception exc)
            {
                m_strLastError = exc.Message;
                return false;
            }
        }
        /// <summary>
        /// Labour is first in the order, so no predecessor is tracked: an existing Labour child
        /// gets the new text, otherwise the new element goes in front of the first child or becomes
        /// the only child.
        /// </summary>
        public bool PutLabour(double dLabour)
        {
            try
            {
                XmlElement tmpNode = this.m_xmlDoc.CreateElement(TAG_LABOUR);
                // ToString uses the current culture, so with a comma decimal separator 12.5 prints
                // as "12,5" and the Replace stores "12.5"; GetValueFromXML reverses this.
                tmpNode.InnerText = dLabour.ToString().Replace(',','.');
                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        if (m_xmlObj.ChildNodes.Item(i).Name == Summary.TAG_LABOUR)
                        {
                            m_xmlObj.ChildNodes.Item(i).InnerText = tmpNode.InnerText;
                            return true;
                        }
                    }
                    // Reached only when no child is Labour, so the new element becomes the first
                    // child, ahead of any other kind.
                    m_xmlObj.InsertBefore(tmpNode, m_xmlObj.ChildNodes.Item(0));
                }
                else
                {
                    m_xmlObj.AppendChild(tmpNode);
                }
                return true;
            }
            catch (Exception exc)
            {
                m_strLastError = exc.Message;
                return false;
            }
        }

        /// <summary>
        /// Writes or updates the Material child, placing a new one right after the Labour child.
        /// For example, with children [Labour, Simple] it gives [Labour, Material, Simple]; with
        /// [Simple] alone it gives [Material, Simple].
        /// </summary>
        public bool PutMaterial(double dMaterial)
        {
            try
            {
                XmlElement tmpNode = this.m_xmlDoc.CreateElement(TAG_MATERIAL);
                tmpNode.InnerText = dMaterial.ToString().Replace(',','.');
                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    // Holds the last child seen whose tag comes before Material; the loop keeps
                    // going after a hit, so with several such children the insert lands after the
                    // latest one.
                    XmlNode prevNode = null;
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        switch (m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case Summary.TAG_LABOUR:
                                prevNode = m_xmlObj.ChildNodes.Item(i);
                                break;
                            case Summary.TAG_MATERIAL:
                                // An existing Material child only gets its text replaced; its
                                // position and attributes stay as they are.
                                m_xmlObj.ChildNodes.Item(i).InnerText = tmpNode.InnerText;
                                return true;
                        }
                    }
                    if (prevNode != null)
                    {
                        m_xmlObj.InsertAfter(tmpNode, prevNode);
                    }
                    else
                    {
                        // No predecessor exists, so the new element goes in front of every child,
                        // including children whose tags are not in the order.
                        m_xmlObj.InsertBefore(tmpNode, m_xmlObj.ChildNodes.Item(0));
                    }
                }
                else
                {
                    m_xmlObj.AppendChild(tmpNode);
                }
                return true;
            }
            catch (Exception exc)
            {
                m_strLastError = exc.Message;
                return false;
            }
        }
        /// <summary>
        /// Same pattern as PutMaterial with Labour and Material as predecessors: an existing
        /// Equipment child is updated, otherwise the new one goes after the last of those, or
        /// first.
        /// </summary>
        public bool PutEquipment(double dEquipment)
        {
            try
            {
                XmlElement tmpNode = this.m_xmlDoc.CreateElement(TAG_EQUIPMENT);
                tmpNode.InnerText = dEquipment.ToString().Replace(',','.');
                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    XmlNode prevNode = null;
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        switch (m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case Summary.TAG_LABOUR:
                            case Summary.TAG_MATERIAL:
                                prevNode = m_xmlObj.ChildNodes.Item(i);
                                break;
                            case Summary.TAG_EQUIPMENT:
                                m_xmlObj.ChildNodes.Item(i).InnerText = tmpNode.InnerText;
                                return true;
                        }
                    }
                    if (prevNode != null)
                    {
                        m_xmlObj.InsertAfter(tmpNode, prevNode);
                    }
                    else
                    {
                        m_xmlObj.InsertBefore(tmpNode, m_xmlObj.ChildNodes.Item(0));
                    }
                }
                else
                {
                    m_xmlObj.AppendChild(tmpNode);
                }
                return true;
            }
            catch (Exception exc)
            {
                m_strLastError = exc.Message;
                return false;
            }
        }
        /// <summary>
        /// Same pattern with the three direct-cost parts as predecessors. For example, children
        /// [Material, All] become [Material, AllDirectCost, All].
        /// </summary>
        public bool PutAllDirectCost(double dAllDirectCost)
        {
            try
            {
                XmlElement tmpNode = this.m_xmlDoc.CreateElement(TAG_ALLDIRECTCOST);
                tmpNode.InnerText = dAllDirectCost.ToString().Replace(',','.');
                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    XmlNode prevNode = null;
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        switch (m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case Summary.TAG_LABOUR:
                            case Summary.TAG_MATERIAL:
                            case Summary.TAG_EQUIPMENT:
                                prevNode = m_xmlObj.ChildNodes.Item(i);
                                break;
                            case Summary.TAG_ALLDIRECTCOST:
                                m_xmlObj.ChildNodes.Item(i).InnerText = tmpNode.InnerText;
                                return true;
                        }
                    }
                    if (prevNode != null)
                    {
                        m_xmlObj.InsertAfter(tmpNode, prevNode);
                    }
                    else
                    {
                        m_xmlObj.InsertBefore(tmpNode, m_xmlObj.ChildNodes.Item(0));
                    }
                }
                else
                {
                    m_xmlObj.AppendChild(tmpNode);
                }
                return true;
            }
            catch (Exception exc)
            {
                m_strLastError = exc.Message;
                return false;
            }
        }
        /// <summary>
        /// Writes a SurchargeValue entry keyed by the ShortID attribute; several entries with
        /// different ShortIDs can coexist, and an entry with the same ShortID is updated in place.
        /// </summary>
        public bool PutSurchargeValue(String strShortID, double dSurcharge)
        {
            try
            {
                XmlElement tmpNode = this.m_xmlDoc.CreateElement(TAG_SURCHARGEVALUE);
                tmpNode.InnerText = dSurcharge.ToString().Replace(',','.');

                XmlAttribute tmpAttrib = this.m_xmlDoc.CreateAttribute(ATT_SHORTID);
                tmpAttrib.InnerText = strShortID;

                // The attribute is needed on new entries so that later calls and
                // GetSurchargeValueShortID can find them by ShortID.
                tmpNode.Attributes.Append(tmpAttrib);

                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    XmlNode prevNode = null; 
                    // Holds the last direct SurchargeValue child, so a new entry is appended after
                    // the existing group and entries stay together in insertion order.
                    XmlNode findNode = null;
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        switch (m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case Summary.TAG_LABOUR:
                            case Summary.TAG_MATERIAL:
                            case Summary.TAG_EQUIPMENT:
                            case Summary.TAG_ALLDIRECTCOST:
                                prevNode = m_xmlObj.ChildNodes.Item(i);
                                break;
                            case Summary.TAG_SURCHARGEVALUE:
                                findNode = m_xmlObj.ChildNodes.Item(i);
                                break;
                            default:
                                break;
                        }
                    }
                    if (findNode != null)
                    {
                        // GetElementsByTagName searches all descendants, not only direct children,
                        // in document order, and the first one whose ShortID equals strShortID
                        // wins.
                        XmlNodeList loadedNodeList = ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_SURCHARGEVALUE); 
                        foreach(XmlNode tmpNodeLoaded in loadedNodeList )
                        {
                            // An entry without a ShortID attribute makes GetNamedItem return null
                            // and this line throw; the catch turns that into a false return with
                            // the message stored.
                            if(tmpNodeLoaded.Attributes.GetNamedItem(ATT_SHORTID).InnerText == strShortID)
                            {               
                                // The new node's inner XML is just its escaped number text, so
                                // this replaces the value while keeping the existing node and its
                                // ShortID attribute.
                                tmpNodeLoaded.InnerXml = tmpNode.InnerXml;
                                return true;
                            }
                        }

                        // No entry has this ShortID, so the new entry goes after the last
                        // SurchargeValue child; the direct-cost predecessor is used only when
                        // there is no SurchargeValue yet.
                        m_xmlObj.InsertAfter(tmpNode, findNode);
                    }
                    else if (prevNode != null)
                    {
                        m_xmlObj.InsertAfter(tmpNode, prevNode);
                    }
                    else
                    {
                        m_xmlObj.InsertBefore(tmpNode, m_xmlObj.ChildNodes.Item(0));
                    }
                }
                else
                {
                    m_xmlObj.AppendChild(tmpNode);
                }
                return true;
            }
            catch (Exception exc)
            {
                m_strLastError = exc.Message;
                return false;
            }
        }
        /// <summary>
        /// Same as PutSurchargeValue but for SurchargePerUnit entries, which sit after all
        /// SurchargeValue entries and before Simple.
        /// </summary>
        public bool PutSurchargePerUnit(String strShortID, double dSurcharge)
        {
            try
            {
                XmlElement tmpNode = this.m_xmlDoc.CreateElement(TAG_SURCHARGEPERUNIT);
                tmpNode.InnerText = dSurcharge.ToString().Replace(',','.');

                XmlAttribute tmpAttrib = this.m_xmlDoc.CreateAttribute(ATT_SHORTID);
                tmpAttrib.InnerText = strShortID;

                tmpNode.Attributes.Append(tmpAttrib);

                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    XmlNode prevNode = null; 
                    XmlNode findNode = null;
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        switch (m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case Summary.TAG_LABOUR:
                            case Summary.TAG_MATERIAL:
                            case Summary.TAG_EQUIPMENT:
                            case Summary.TAG_ALLDIRECTCOST:
                            // SurchargeValue counts as a predecessor here, so the first
                            // SurchargePerUnit entry lands after the whole SurchargeValue group.
                            case Summary.TAG_SURCHARGEVALUE:
                                prevNode = m_xmlObj.ChildNodes.Item(i);
                                break;
                            case Summary.TAG_SURCHARGEPERUNIT:
                                findNode = m_xmlObj.ChildNodes.Item(i);
                                break;
                            default:
                                break;
                        }
                    }
                    if (findNode != null)
                    {
                        XmlNodeList loadedNodeList = ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_SURCHARGEPERUNIT); 
                        foreach(XmlNode tmpNodeLoaded in loadedNodeList )
                        {
                            if(tmpNodeLoaded.Attributes.GetNamedItem(ATT_SHORTID).InnerText == strShortID)
                            {               
                                // Replaces only the value text of the matching entry; its ShortID
                                // and position stay.
                                tmpNodeLoaded.InnerXml = tmpNode.InnerXml;
                                return true;
                            }
                        }

                        m_xmlObj.InsertAfter(tmpNode, findNode);
                    }
                    else if (prevNode != null)
                    {
                        m_xmlObj.InsertAfter(tmpNode, prevNode);
                    }
                    else
                    {
                        m_xmlObj.InsertBefore(tmpNode, m_xmlObj.ChildNodes.Item(0));
                    }
                }
                else
                {
                    m_xmlObj.AppendChild(tmpNode);
                }
                return true;
            }
            catch (Exception exc)
            {
                m_strLastError = exc.Message;
                return false;
            }
        }
        /// <summary>
        /// Single Simple child placed after every direct-cost and surcharge child. For example,
        /// children [Labour, SurchargeValue, All] become [Labour, SurchargeValue, Simple, All].
        /// </summary>
        public bool PutSimple(double dSimple)
        {
            try
            {
                XmlElement tmpNode = this.m_xmlDoc.CreateElement(TAG_SIMPLE);
                tmpNode.InnerText = dSimple.ToString().Replace(',','.');
                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    XmlNode prevNode = null;
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        switch (m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case Summary.TAG_LABOUR:
                            case Summary.TAG_MATERIAL:
                            case Summary.TAG_EQUIPMENT:
                            case Summary.TAG_ALLDIRECTCOST:
                            case Summary.TAG_SURCHARGEVALUE:
                            case Summary.TAG_SURCHARGEPERUNIT:
                                prevNode = m_xmlObj.ChildNodes.Item(i);
                                break;
                            case Summary.TAG_SIMPLE:
                                m_xmlObj.ChildNodes.Item(i).InnerText = tmpNode.InnerText;
                                return true;
                        }
                    }
                    if (prevNode != null)
                    {
                        m_xmlObj.InsertAfter(tmpNode, prevNode);
                    }
                    else
                    {
                        m_xmlObj.InsertBefore(tmpNode, m_xmlObj.ChildNodes.Item(0));
                    }
                }
                else
                {
                    m_xmlObj.AppendChild(tmpNode);
                }
                return true;
            }
            catch (Exception exc)
            {
                m_strLastError = exc.Message;
                return false;
            }
        }
        /// <summary>
        /// Single All child placed after Simple and everything before it, and ahead of
        /// SurchargeVAT, AllGross and Feature entries.
        /// </summary>
        public bool PutAll(double dAll)
        {
            try
            {
                XmlElement tmpNode = this.m_xmlDoc.CreateElement(TAG_ALL);
                tmpNode.InnerText = dAll.ToString().Replace(',','.');
                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    XmlNode prevNode = null;
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        switch (m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case Summary.TAG_LABOUR:
                            case Summary.TAG_MATERIAL:
                            case Summary.TAG_EQUIPMENT:
                            case Summary.TAG_ALLDIRECTCOST:
                            case Summary.TAG_SURCHARGEVALUE:
                            case Summary.TAG_SURCHARGEPERUNIT:
                            case Summary.TAG_SIMPLE:
                                prevNode = m_xmlObj.ChildNodes.Item(i);
                                break;
                            case Summary.TAG_ALL:
                                m_xmlObj.ChildNodes.Item(i).InnerText = tmpNode.InnerText;
                                return true;
                        }
                    }
                    if (prevNode != null)
                    {
                        m_xmlObj.InsertAfter(tmpNode, prevNode);
                    }
                    else
                    {
                        m_xmlObj.InsertBefore(tmpNode, m_xmlObj.ChildNodes.Item(0));
                    }
                }
                else
                {
                    m_xmlObj.AppendChild(tmpNode);
                }
                return true;
            }
            catch (Exception exc)
            {
                m_strLastError = exc.Message;
                return false;
            }
        }
        /// <summary>
        /// Single SurchargeVAT child placed after All and everything before it.
        /// </summary>
        public bool PutSurchargeVAT(double dSurchargeVAT)
        {
            try
            {
                XmlElement tmpNode = this.m_xmlDoc.CreateElement(TAG_SURCHARGEVAT);
                tmpNode.InnerText = dSurchargeVAT.ToString().Replace(',','.');
                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    XmlNode prevNode = null; 
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        switch (m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case Summary.TAG_LABOUR:
                            case Summary.TAG_MATERIAL:
                            case Summary.TAG_EQUIPMENT:
                            case Summary.TAG_ALLDIRECTCOST:
                            case Summary.TAG_SURCHARGEVALUE:
                            case Summary.TAG_SURCHARGEPERUNIT:
                            case Summary.TAG_SIMPLE:
                            case Summary.TAG_ALL:
                                prevNode = m_xmlObj.ChildNodes.Item(i);
                            break;
                            case Summary.TAG_SURCHARGEVAT:
                                m_xmlObj.ChildNodes.Item(i).InnerText = tmpNode.InnerText;
                                return true;
                        }
                    }
                    if (prevNode != null)
                    {
                        m_xmlObj.InsertAfter(tmpNode, prevNode);
                    }
                    else
                    {
                        m_xmlObj.InsertBefore(tmpNode, m_xmlObj.ChildNodes.Item(0));
                    }
                }
                else
                {
                    m_xmlObj.AppendChild(tmpNode);
                }
                return true;
            }
            catch (Exception exc)
            {
                m_strLastError = exc.Message;
                return false;
            }
        }

        /// <summary>
        /// Single AllGross child, the last of the numeric totals; only Feature entries and unknown
        /// tags may follow it.
        /// </summary>
        public bool PutAllGross(double dAllGross)
        {
            try
            {
                XmlElement tmpNode = this.m_xmlDoc.CreateElement(TAG_ALLGROSS);
                tmpNode.InnerText = dAllGross.ToString().Replace(',','.');
                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    XmlNode prevNode = null;
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        switch (m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case Summary.TAG_LABOUR:
                            case Summary.TAG_MATERIAL:
                            case Summary.TAG_EQUIPMENT:
                            case Summary.TAG_ALLDIRECTCOST:
                            case Summary.TAG_SURCHARGEVALUE:
                            case Summary.TAG_SURCHARGEPERUNIT:
                            case Summary.TAG_SIMPLE:
                            case Summary.TAG_ALL:
                            case Summary.TAG_SURCHARGEVAT:
                                prevNode = m_xmlObj.ChildNodes.Item(i);
                                break;
                            case Summary.TAG_ALLGROSS:
                                m_xmlObj.ChildNodes.Item(i).InnerText = tmpNode.InnerText;
                                return true;
                        }
                    }
                    if (prevNode != null)
                    {
                        m_xmlObj.InsertAfter(tmpNode, prevNode);
                    }
                    else
                    {
                        m_xmlObj.InsertBefore(tmpNode, m_xmlObj.ChildNodes.Item(0));
                    }
                }
                else
                {
                    m_xmlObj.AppendChild(tmpNode);
                }
                return true;
            }
            catch (Exception exc)
            {
                m_strLastError = exc.Message;
                return false;
            }
        }

        /// <summary>
        /// Inserts the feature's own XmlElement, taken from FeatureXmlElement, after the last
        /// Feature child or the last total. With bOverwrite, a Feature whose Name matches takes
        /// over the new content instead; without it, a second Feature with the same name is added.
        /// </summary>
        public bool PutFeature(Feature feature, bool bOverwrite)
        {
            try
            {
                // The feature's node is used as it is, so it must belong to m_xmlDoc; a node from
                // another document makes the insert throw, which becomes a false return.
                XmlElement tmpNode = (XmlElement)feature.FeatureXmlElement;

                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    XmlNode prevNode = null; XmlNode findNode = null;
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        switch (m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case Summary.TAG_LABOUR:
                            case Summary.TAG_MATERIAL:
                            case Summary.TAG_EQUIPMENT:
                            case Summary.TAG_ALLDIRECTCOST:
                            case Summary.TAG_SURCHARGEVALUE:
                            case Summary.TAG_SURCHARGEPERUNIT:
                            case Summary.TAG_SIMPLE:
                            case Summary.TAG_ALL:
                            case Summary.TAG_SURCHARGEVAT:
                            case Summary.TAG_ALLGROSS:
                                prevNode = m_xmlObj.ChildNodes.Item(i);
                                break;
                            case Summary.TAG_FEATURE:
                                findNode = m_xmlObj.ChildNodes.Item(i);
                                break;
                            default:
                                break;
                        }
                    }
                    if (findNode != null)
                    {
                        // Overwrite is tried only when at least one Feature child exists; when
                        // there is none, the feature is inserted by position below.
                        if (bOverwrite)
                        {
                            //dla nadpisywania
                            XmlNodeList loadedNodeList = ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_FEATURE);
                            foreach (XmlNode tmpNodeLoaded in loadedNodeList)
                            {
                                // A Feature descendant without a Name attribute throws here and
                                // ends the call with false before any later Feature is checked.
                                if (tmpNodeLoaded.Attributes.GetNamedItem(ATT_NAME).InnerText == feature.GetName())
                                {
                                    // Copies only the children of the new feature into the
                                    // existing node; the existing node keeps its own attributes,
                                    // including Name.
                                    tmpNodeLoaded.InnerXml = feature.FeatureXmlElement.InnerXml;
                                    return true;
                                }
                            }
                        }
                        //dla nieistniejących nadpisać nie można więc trza zacząć od dodawania
                        m_xmlObj.InsertAfter(tmpNode, findNode);

                    }
                    else if (prevNode != null)
                    {
                        // First Feature: it goes after the last total child, so Feature entries
                        // follow all numeric values.
                        m_xmlObj.InsertAfter(tmpNode, prevNode);
                    }
                    else
                    {
                        m_xmlObj.InsertBefore(tmpNode, m_xmlObj.ChildNodes.Item(0));
                    }
                }
                else
                {
                    // An empty Summary takes the feature as its only child, whatever the order
                    // rules say.
                    m_xmlObj.AppendChild(tmpNode);
                }
                return true;
            }
            catch (Exception exc)
            {
                m_strLastError = exc.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns the first Labour descendant as a double; 0 comes back both for a stored zero and
        /// for a missing or unparsable value, which only m_strLastError tells apart.
        /// </summary>
        public double GetLabour()
        {
            try
            {
                // The cast throws when m_xmlObj is not an XmlElement, and the catch then returns
                // 0.
                XmlElement xmlNode = (XmlElement)m_xmlObj;
                return GetValueFromXML(TAG_LABOUR);
            }
            catch (Exception exc)
            {
                m_strLastError = exc.Message;
                return 0;
            }
        }

        /// <summary>
        /// Reads the first Material descendant through GetValueFromXML, with the same 0-on-failure
        /// rule.
        /// </summary>
        public double GetMaterial()
        {
            try
            {
                XmlElement xmlNode = (XmlElement)m_xmlObj;
                return GetValueFromXML(TAG_MATERIAL);
            }
            catch (Exception exc)
            {
                m_strLastError = exc.Message;
                return 0;
            }
        }
        /// <summary>
        /// Reads the first Equipment descendant, with the same 0-on-failure rule.
        /// </summary>
        public double GetEquipment()
        {
            try
            {
                XmlElement xmlNode = (XmlElement)m_xmlObj;
                return GetValueFromXML(TAG_EQUIPMENT);
            }
            catch (Exception exc)
            {
                m_strLastError = exc.Message;
                return 0;
            }
        }

        /// <summary>
        /// Reads the first AllDirectCost descendant, with the same 0-on-failure rule.
        /// </summary>
        public double GetAllDirectCost()
        {
            try
            {
                XmlElement xmlNode = (XmlElement)m_xmlObj;
                return GetValueFromXML(TAG_ALLDIRECTCOST);
            }
            catch (Exception exc)
            {
                m_strLastError = exc.Message;
                return 0;
            }
        }
        /// <summary>
        /// Reads the value of the nIdx-th SurchargeValue descendant, zero-based in document order;
        /// pair it with GetSurchargeValueShortID at the same index to get its key.
        /// </summary>
        public double GetSurchargeValue(int nIdx)
        {
            try
            {
                XmlElement xmlNode = (XmlElement)m_xmlObj;
                return GetValueFromXML(TAG_SURCHARGEVALUE, nIdx);
            }
            catch (Exception exc)
            {
                m_strLastError = exc.Message;
                return 0;
            }
        }
        /// <summary>
        /// Reads the value of the nIdx-th SurchargePerUnit descendant, zero-based;
        /// GetSurchargePerUnitShortID at the same index gives its key.
        /// </summary>
        public double GetSurchargeValueValue(int nIdx)
        {
            try
            {
                XmlElement xmlNode = (XmlElement)m_xmlObj;
                return GetValueFromXML(TAG_SURCHARGEPERUNIT, nIdx);
            }
            catch (Exception exc)
            {
                m_strLastError = exc.Message;
                return 0;
            }
        }

        /// <summary>
        /// Returns the ShortID of the nIdx-th SurchargeValue entry; a missing entry or attribute
        /// gives null from the helper, while an exception gives an empty string.
        /// </summary>
        public String GetSurchargeValueShortID(int nIdx)
        {
            try
            {
                XmlElement xmlNode = (XmlElement)m_xmlObj;
                return GetTextFromAttributesXML(TAG_SURCHARGEVALUE, nIdx, ATT_SHORTID);
            }
            catch (Exception exc)
            {
                m_strLastError = exc.Message;
                return "";
            }
        }

        /// <summary>
        /// Returns the ShortID of the nIdx-th SurchargePerUnit entry, with the same null or
        /// empty-string results on failure.
        /// </summary>
        public String GetSurchargePerUnitShortID(int nIdx)
        {
            try
            {
                XmlElement xmlNode = (XmlElement)m_xmlObj;
                return GetTextFromAttributesXML(TAG_SURCHARGEPERUNIT, nIdx, ATT_SHORTID);
            }
            catch (Exception exc)
            {
                m_strLastError = exc.Message;
                return "";
            }
        }

        /// <summary>
        /// nie tylko labuor tak jak w HB ale all
        /// </summary>
        /// <returns></returns>
        public Int32 GetSurchargeCount()
        {
            try
            {
                XmlElement xmlNode = (XmlElement)m_xmlObj;
                // Counts SurchargeValue descendants only, so valid indices for GetSurchargeValue
                // and GetSurchargeValueShortID run from 0 to this count minus 1; SurchargePerUnit
                // entries are not included.
                XmlNodeList nodeList = xmlNode.GetElementsByTagName(Summary.TAG_SURCHARGEVALUE);
                return nodeList.Count;
            }
            catch (Exception exc)
            {
                m_strLastError = exc.Message;
                return 0;
            }
        }

        /// <summary>
        /// Reads the Simple descendant, with the same 0-on-failure rule.
        /// </summary>
        public double GetSimple()
        {
            try
            {
                XmlElement xmlNode = (XmlElement)m_xmlObj;
                return GetValueFromXML(TAG_SIMPLE);
            }
            catch (Exception exc)
            {
                m_strLastError = exc.Message;
                return 0;
            }
        }
        /// <summary>
        /// Reads the All descendant, with the same 0-on-failure rule.
        /// </summary>
        public double GetAll()
        {
            try
            {
                XmlElement xmlNode = (XmlElement)m_xmlObj;
                return GetValueFromXML(TAG_ALL);
            }
            catch (Exception exc)
            {
                m_strLastError = exc.Message;
                return 0;
            }
        }
        /// <summary>
        /// Reads the SurchargeVAT descendant, with the same 0-on-failure rule.
        /// </summary>
        public double GetSurchargeVAT()
        {
            try
            {
                XmlElement xmlNode = (XmlElement)m_xmlObj;
                return GetValueFromXML(TAG_SURCHARGEVAT);
            }
            catch (Exception exc)
            {
                m_strLastError = exc.Message;
                return 0;
            }
        }

        /// <summary>
        /// Reads the AllGross descendant, with the same 0-on-failure rule.
        /// </summary>
        public double GetAllGross()
        {
            try
            {
                XmlElement xmlNode = (XmlElement)m_xmlObj;
                return GetValueFromXML(TAG_ALLGROSS);
            }
            catch (Exception exc)
            {
                m_strLastError = exc.Message;
                return 0;
            }
        }

        /// <summary>
        /// Shared reader for the Get methods: takes the itemIndex-th descendant with the given tag,
        /// in document order, and parses its text in the current culture; 0 is the result for a
        /// missing element, unparsable text or an exception.
        /// </summary>
        private double GetValueFromXML(string tag, int itemIndex = 0)
        {
            try
            {
                XmlElement xmlNode = (XmlElement)m_xmlObj;
                XmlNodeList nodeList = xmlNode.GetElementsByTagName(tag);
                // A negative itemIndex also passes this test; Item then returns null and the
                // InnerText access throws, ending in the catch with 0.
                if (nodeList.Count > itemIndex)
                {
                    Double dValue;
                    // Stored values always use a dot, so it is swapped for the culture's separator
                    // before parsing. For example, "12.5" becomes "12,5" under a comma culture and
                    // parses to 12.5.
                    if (false == Double.TryParse(nodeList.Item(itemIndex).InnerText.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out dValue))
                    {
                        m_strLastError = "Nie można skonwertować do double wartośći = [" + nodeList.Item(itemIndex).InnerText + "]";
                        return 0;
                    }
                    else
                    {
                        return dValue;
                    }
                }
                else
                {
                    // The message includes the Summary's full inner text, so it can be long when
                    // there are many children.
                    m_strLastError = "Nie znaleziono elementu " + tag + " dla obiektu " + xmlNode.InnerText;
                    return 0;
                }
            }
            catch (Exception exc)
            {
                m_strLastError = exc.Message;
                return 0;
            }
        }

        /// <summary>
        /// Shared reader for ShortID lookups: returns the named attribute's text from the
        /// itemIndex-th descendant with the given tag, or null with a message when the element or
        /// the attribute is absent.
        /// </summary>
        private String GetTextFromAttributesXML(string tag, int itemIndex, string attrTag)
        {
            try
            {
                XmlElement xmlNode = (XmlElement)m_xmlObj;
                XmlNodeList nodeList = xmlNode.GetElementsByTagName(tag);
                if (nodeList != null)
                {
                    if (nodeList.Count > itemIndex)
                    {
                        // Attributes is read without a null check; every element returned by
                        // GetElementsByTagName is an XmlElement, whose attribute collection
                        // exists.
                        XmlNode attrDataNode = nodeList.Item(itemIndex).Attributes.GetNamedItem(attrTag);
                        if (attrDataNode != null)
                        {
                            return attrDataNode.InnerText;
                        }
                        else
                        {
                            m_strLastError = "Nie znaleziono atrybutu " + attrTag + " dla obiektu " + nodeList.Item(itemIndex).InnerText;
                            return null;
                        }
                    }
                    else
                    {
                        m_strLastError = "Nie znaleziono elementu " + tag + " dla obiektu " + xmlNode.InnerText;
                        return null;
                    }
                }
                else
                {
                    m_strLastError = "Nie znaleziono elementu " + tag + " dla obiektu " + xmlNode.InnerText;
                    return null;
                }
            }
            catch (Exception exc)
            {
                m_strLastError = exc.Message;
                return null;
            }
        }

        /// <summary>
        /// Wraps the nIdx-th Feature descendant, zero-based in document order, in a new Feature
        /// object and gives it a locator built from this object's Locator, the index and the
        /// Feature tag.
        /// </summary>
        public Feature GetFeature(int nIdx)
        {
            try
            {
                XmlElement xmlNode = (XmlElement)m_xmlObj;
                // Unlike GetFeature(string), this searches all descendants, so Feature elements
                // nested deeper are counted too.
                XmlNodeList nodeList = xmlNode.GetElementsByTagName(Summary.TAG_FEATURE);
                Feature feature = new Feature();

                // For an index out of range Item returns null, and that null is what Create
                // receives; a false result from Create gives null here.
                if (false == feature.Create(nodeList.Item(nIdx)))
                {
                    return null;
                }
                // Runs only after Create succeeds, so the locator always refers to a node that was
                // found.
                feature.SetLocator(this.Locator, nIdx, Summary.TAG_FEATURE);
                return feature;
            }
            catch (Exception exc)
            {
                m_strLastError = exc.Message;
                return null;
            }
        }

        /// <summary>
        /// Finds the first direct Feature child whose Name attribute equals strNazwa, hands its
        /// element to a Feature object and sets that object's locator index to its position among
        /// Feature children only.
        /// </summary>
        public Feature GetFeature(string strNazwa)
        {
            try
            {
                int nLocator = 0;
                // The Feature object is built before the search, so it is discarded when no name
                // matches and null is returned.
                Feature feature = new Feature(this.m_xmlDoc, this.m_xmlObj);

                // Only direct children are searched, unlike GetFeature(int), which uses all
                // descendants.
                foreach (XmlNode xmlTmpNode in m_xmlObj.ChildNodes)
                {
                    if (xmlTmpNode.Name == Summary.TAG_FEATURE)
                    {
                        // The counter is increased before the Name check, so the first Feature
                        // has 1 and gets locator index 0. The first match by Name is returned.
                        nLocator++;
                        // A Feature child without a Name attribute throws here, so the search
                        // stops with null even if a later child would match.
                        if (xmlTmpNode.Attributes.GetNamedItem(Summary.ATT_NAME).InnerText == strNazwa)
                        {
                            feature.FeatureXmlElement = (XmlElement)xmlTmpNode;
                            feature.SetLocator(this.Locator, nLocator - 1, Summary.TAG_FEATURE);
                            return feature;
                        }
                    }
                }

                // Also the result when the Summary has no Feature children at all.
                return null;
            }
            catch (Exception exc)
            {
                m_strLastError = exc.Message;
                return null;
            }
        }
    }
}
