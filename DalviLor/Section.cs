/*
 * Wraps one budget block (a Section element) of an XML cost estimate and keeps its children in a
 * fixed order: Description first, then overheads column groups (elements named
 * ovColumn:CYSATOROverheadsColumn holding Column elements) mixed with nested Sections, then
 * Surcharges, Summary and Features. Most Put methods scan the direct children, remember the last
 * child of the kinds that must come before the new one, and insert after it, or as the first child
 * when there is none. Indexed getters count one kind of child in document order, Columns being
 * counted across all groups. GetElement and InsertElement share one counter in which nested
 * Sections and the Columns inside groups are numbered together in document order. The object has
 * to be bound to an element through a constructor, Create or SectionXmlElement before any other
 * call. Exceptions are caught, their message is stored in m_strLastError, and false, null, 0 or ""
 * is returned.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
namespace DalviLor
{
    /// <summary>
    /// Klasa Section sluzy do obslugi bloku budzetu 
    /// typu Section
    /// w proradzie kosztorysu okreslonego w formacie xml
    /// </summary>
    public class Section : TalnoRo
    {
        //prywatne stałe określające nazwy elementów XML
        private const string TAG_SECTION            = "Section";
        /// <summary>
        /// Children are compared through XmlNode.Name, which includes the prefix, so a group is
        /// recognised only when the document writes it with exactly the "ovColumn" prefix, whatever
        /// namespace that prefix maps to.
        /// </summary>
        private const string TAG_ATHCOLUMN          = "CYSATOROverheadsColumn";
        private const string NS_COL_PREFIX          = "ovColumn";
        /// <summary>
        /// GetCYSATOROverheadsColumn climbs ancestors until it meets an element in this namespace,
        /// then searches below it for a fallback group.
        /// </summary>
        private const string NS_ESTIMATEBASE        = "urn:CYSATOR3estimateBASE";
        private const string TAG_SURCHARGE          = "Surcharge";
        private const string TAG_SUMMARY            = "Summary";
        private const string TAG_FEATURE            = "Feature";
        private const string TAG_COLUMN             = "Column";
        private const string ATT_NAME                = "Name";
        /// <summary>
        /// Parent node of the wrapped element. The two-argument constructor sets it, and Parent
        /// fills it in on first use. Once set it is not recomputed, so Parent answers from this
        /// node even if the element is moved later.
        /// </summary>
        private XmlNode m_xmlParentNode = null;

        /// <summary>
        /// Publiczna właściwość służąca do pobierania i ustawiania obiektu XmlElement
        /// </summary>
        public XmlNode SectionXmlElement
        {
            // The setter only rebinds the node and leaves m_xmlDoc alone. Elements created later
            // by this object come from m_xmlDoc, so the node must belong to that same document or
            // inserting them into it throws.
            get { return m_xmlObj; }
            set { m_xmlObj = value; }
        }
        /// <summary>
        /// Pobiera obiekt bezpośrednio nadrzędny dla bieżącego obiektu
        /// </summary>
        public TalnoRo Parent
        {
            get
            {
                try
                {
                    // If the element has no parent, m_xmlParentNode stays null and the Name access
                    // below throws. The catch records the error and returns null.
                    if (m_xmlParentNode == null)
                        m_xmlParentNode = m_xmlObj.ParentNode;

                    // Only Section and Estimate parents get a wrapper. Any other parent, such as
                    // the document node itself, gives null with no error recorded.
                    switch (m_xmlParentNode.Name)
                    {
                        case Section.TAG_SECTION:
                            // A new wrapper is made on every call. This constructor creates an
                            // extra detached Section element, which Create then replaces with the
                            // real parent node.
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
                catch (Exception e)
                {
                    m_strLastError = e.Message;
                    return null;
                }
            }
        }

        /// <summary>
        /// Creates a new Section element owned by parentDoc but not attached to it. The caller must
        /// place it, for example through a parent's PutSection or InsertSection.
        /// </summary>
        public Section(XmlDocument parentDoc)
        {
            m_xmlDoc = parentDoc;
            m_xmlObj = m_xmlDoc.CreateElement(Section.TAG_SECTION);
        }
        /// <summary>
        /// Leaves every field unset. Create(XmlNode) or the SectionXmlElement setter must bind a
        /// node before use.
        /// </summary>
        public Section()
        {
        }
        /// <summary>
        /// Służy do zapisania obiektu do klasy
        /// </summary>
        /// <param name="parentDoc"></param>
        /// <param name="parent"></param>
        public Section(XmlDocument parentDoc, XmlNode parent)
            : this()
        {
            // Records the document and the parent node but creates no element. The getters use
            // this form and then assign the found node through SectionXmlElement.
            m_xmlParentNode = parent;
            m_xmlDoc = parentDoc;
        }
        /// <summary>
        /// Służy do utworzenia obiektu wewnątrz dokumentu XmlDocument
        /// </summary>
        /// <returns></returns>
        public override bool Create()
        {
            try
            {
                // Needs m_xmlDoc to be set already. Any element bound before is dropped from this
                // wrapper, though not from the document, and replaced by a new detached one.
                m_xmlObj = m_xmlDoc.CreateElement(Section.TAG_SECTION);
                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }
        /// <summary>
        /// Metoda umieszczająca element Section w wybranego przez użytkownika dokumentu xml
        /// </summary>
        /// <param name="sectionNode">element Section</param>
        /// <returns></returns>
        public bool Create(XmlNode sectionNode)
        {
            try
            {
                // A null node gives false without recording an error.
                if (sectionNode == null) return false;
                // The document is taken from the node, so elements created later by this object
                // can be inserted under it.
                m_xmlDoc = sectionNode.OwnerDocument;
                m_xmlObj = sectionNode;
                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }
        /// <summary>
        /// Służy do ustawienia tagu Opis
        /// </summary>
        /// <param name="strName">treść opisu</param>
        /// <returns></returns>
        public bool PutDescription(string strName)
        {
            try
            {
                // The new element is built first even when an existing Description ends up being
                // updated, in which case it is simply not used.
                XmlElement xmlNode = m_xmlDoc.CreateElement(Section.TAG_DESCRIPTION);
                xmlNode.InnerText = strName;
                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    // The first child named Description gets its text replaced and the method
                    // returns without inserting anything, so a block keeps at most the one
                    // Description this method manages.
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        if (m_xmlObj.ChildNodes.Item(i).Name == Section.TAG_DESCRIPTION)
                        {
                            m_xmlObj.ChildNodes.Item(i).InnerText = strName;
                            return true;
                        }
                    }
                    // With no Description among the children, the new one becomes the first child.
                    // For example [Section, Surcharge] becomes [Description, Section, Surcharge].
                    m_xmlObj.InsertBefore(xmlNode, m_xmlObj.ChildNodes.Item(0));
                }
                else
                {
                    m_xmlObj.AppendChild(xmlNode);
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
        /// Always adds a new group wrapping the given Column, unlike PutColumn, which joins the
        /// last existing group.
        /// </summary>
        public bool PutColumnNS(Column column)
        {
            try
            {
                CYSATOROverheadsColumn cysatorColumn = new CYSATOROverheadsColumn();
                cysatorColumn.Create(m_xmlDoc);
                cysatorColumn.PutColumn(column);
                // The node that is inserted here is the wrapper's CYSATORColumnParentNode, after
                // PutColumn has filled it.
                XmlElement xmlNode = (XmlElement)cysatorColumn.CYSATORColumnParentNode;

                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    XmlNode lastNode = null;
                    // The last matching child wins, so the new group lands after the final
                    // Description, group or Section and ahead of any Surcharge, Summary or
                    // Feature. For example [Description, Section, Surcharge] becomes [Description,
                    // Section, group, Surcharge].
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                        switch (m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case TalnoRo.TAG_DESCRIPTION:
                            case NS_COL_PREFIX + ":" + TAG_ATHCOLUMN:
                            case Section.TAG_SECTION:
                                lastNode = m_xmlObj.ChildNodes.Item(i);
                                break;
                        }

                    // When no child is of an anchor kind (say only Surcharges exist), the group is
                    // put in front of all of them.
                    if (lastNode != null)
                        m_xmlObj.InsertAfter(xmlNode, lastNode);
                    else
                        m_xmlObj.InsertBefore(xmlNode, m_xmlObj.ChildNodes.Item(0));
                }
                else
                {
                    m_xmlObj.AppendChild(xmlNode);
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
        /// Metoda sluzy do ustawienia tagu ColumnX
        /// </summary>
        /// <param name="column">element Column</param>
        /// <returns></returns>
        public bool PutColumn(Column column)
        {
            try
            {
                XmlElement xmlNode;
                // The group is matched by its literal qualified name through name(). A plain
                // prefixed step such as ovColumn:CYSATOROverheadsColumn would need a namespace
                // manager to resolve the prefix and throws without one.
                XmlNodeList groups = m_xmlObj.SelectNodes("*[name()='" + NS_COL_PREFIX + ":" + TAG_ATHCOLUMN + "']");
                if (groups.Count > 0)
                {
                    // The last group of this section is taken, so new Columns keep collecting in
                    // one group.
                    XmlNode parentNode = groups.Item(groups.Count - 1);
                    if (parentNode != null)
                    {
                        // The Column element is appended as is. If it was created from another
                        // document, AppendChild throws and false is returned with the message
                        // recorded.
                        parentNode.AppendChild(column.ColumnXmlElement);
                    }
                }
                else
                {
                    // With no group in this block yet, one is built from the document and given
                    // the Column. Its CYSATORColumnXmlElement is the node that gets inserted.
                    CYSATOROverheadsColumn cysatorColumn = new CYSATOROverheadsColumn(m_xmlDoc);                    
                    cysatorColumn.PutColumnNS(column);
                    xmlNode = (XmlElement)cysatorColumn.CYSATORColumnXmlElement;

                    if (m_xmlObj.ChildNodes.Count > 0)
                    {
                        XmlNode lastNode = null;
                        // Groups are not anchors here because this branch runs only when none
                        // exists, so the new group goes after the last Description or Section.
                        for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                            switch (m_xmlObj.ChildNodes.Item(i).Name)
                            {
                                case TalnoRo.TAG_DESCRIPTION:
                                case Section.TAG_SECTION:
                                    lastNode = m_xmlObj.ChildNodes.Item(i);
                                    break;
                            }

                        if (lastNode != null)
                            m_xmlObj.InsertAfter(xmlNode, lastNode);
                        else
                            m_xmlObj.InsertBefore(xmlNode, m_xmlObj.ChildNodes.Item(0));
                    }
                    else
                    {
                        m_xmlObj.AppendChild(xmlNode);
                    }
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
        /// Służy do dodania tagu Section
        /// </summary>
        /// <param name="sec">Obiekt typu Section</param>
        /// <returns></returns>
         public bool PutSection(Section sec)
        {
            try
            {
                // Inserting an element that is already somewhere in the tree moves it from there,
                // so an existing Section can be relocated with this call.
                XmlElement xmlNode = (XmlElement)sec.SectionXmlElement;
                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    XmlNode lastNode = null;
                    // Same anchors as PutColumnNS, so the Section joins the end of the run of
                    // groups and Sections. For example [Description, group, Summary] becomes
                    // [Description, group, Section, Summary].
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                        switch (m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case TalnoRo.TAG_DESCRIPTION:
                            case NS_COL_PREFIX + ":" + TAG_ATHCOLUMN:
                            case Section.TAG_SECTION:
                                lastNode = m_xmlObj.ChildNodes.Item(i);
                                break;
                        }

                    if (lastNode != null)
                        m_xmlObj.InsertAfter(xmlNode, lastNode);
                    else
                        m_xmlObj.InsertBefore(xmlNode, m_xmlObj.ChildNodes.Item(0));
                }
                else
                {
                    m_xmlObj.AppendChild(xmlNode);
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
        /// Służy do dodania tagu Surcharge
        /// </summary>
        /// <param name="sur">obiekt typu Surcharge</param>
        /// <returns></returns>
        public bool PutSurcharge(Surcharge sur)
        {
            try
            {
                XmlElement xmlNode = (XmlElement)sur.SurchargeXmlElement;
                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    XmlNode lastNode = null;
                    // Surcharge is an anchor too, so repeated calls keep Surcharges in call order
                    // after the groups and Sections and before Summary and Features. For example
                    // [Section, Surcharge A, Summary] becomes [Section, Surcharge A, Surcharge B,
                    // Summary].
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                        switch (m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case TalnoRo.TAG_DESCRIPTION:
                            case NS_COL_PREFIX + ":" + TAG_ATHCOLUMN:
                            case Section.TAG_SECTION:
                            case TAG_SURCHARGE:
                                lastNode = m_xmlObj.ChildNodes.Item(i);
                                break;
                        }

                    if (lastNode != null)
                        m_xmlObj.InsertAfter(xmlNode, lastNode);
                    else
                        m_xmlObj.InsertBefore(xmlNode, m_xmlObj.ChildNodes.Item(0));
                }
                else
                {
                    m_xmlObj.AppendChild(xmlNode);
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
        /// Służy do umieszczenia tagu Summary
        /// </summary>
        /// <param name="sum">obiekt typu Summary</param>
        /// <returns></returns>
        public override bool PutSummary(Summary sum)
        {
            try
            {
                XmlElement xmlNode = (XmlElement)sum.SummaryXmlElement;
                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    XmlNode lastNode = null;
                    // The scan stops at the first existing Summary. Anchors found after it do not
                    // matter, because that Summary is then updated in place.
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                        switch (m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case TalnoRo.TAG_DESCRIPTION:
                            case NS_COL_PREFIX + ":" + TAG_ATHCOLUMN:
                            case Section.TAG_SECTION:
                            case TAG_SURCHARGE:
                                lastNode = m_xmlObj.ChildNodes.Item(i);
                                break;
                            case TAG_SUMMARY:
                                // Only the inner content is copied, so the existing element keeps
                                // its own attributes and the passed element is not inserted
                                // anywhere.
                                m_xmlObj.ChildNodes.Item(i).InnerXml = xmlNode.InnerXml;
                                return true;
                        }

                    if (lastNode != null)
                        m_xmlObj.InsertAfter(xmlNode, lastNode);
                    else
                        m_xmlObj.InsertBefore(xmlNode, m_xmlObj.ChildNodes.Item(0));
                }
                else
                {
                    m_xmlObj.AppendChild(xmlNode);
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
        /// Służy do dodania tagu Feature
        /// </summary>
        /// <param name="feat">Obiekt typu Feature</param>
        /// <param name="bOverwrite">Zmienna bool (nadpisanie)</param>
        /// <returns></returns>
        public bool PutFeature(Feature feat, bool bOverwrite)
        {
            try
            {
                XmlElement xmlNode = (XmlElement)feat.FeatureXmlElement;
                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    // Two anchors are tracked. featureNode ends as the last Feature, and lastNode
                    // as the last child of any kind that must precede Features.
                    XmlNode lastNode = null;
                    XmlNode featureNode = null;
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                        switch (m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case TalnoRo.TAG_DESCRIPTION:
                            case NS_COL_PREFIX + ":" + TAG_ATHCOLUMN:
                            case Section.TAG_SECTION:
                            case TAG_SURCHARGE:
                            case TAG_SUMMARY:
                                lastNode = m_xmlObj.ChildNodes.Item(i);
                                break;
                            case TAG_FEATURE:
                                featureNode = m_xmlObj.ChildNodes.Item(i);
                                break;
                        }

                    // A Feature already present means the new one goes after the last Feature.
                    // Otherwise it follows the last earlier-kind child, so Features stay at the
                    // end.
                    if (featureNode != null)
                    {
                        if (bOverwrite)
                        {
                            // Overwrite matches on the Name attribute of this section's Features.
                            // The first match has its content replaced, and the new element is not
                            // inserted. A Feature without a Name attribute makes this throw, which
                            // is recorded as the last error.
                            XmlNodeList featurelist = m_xmlObj.SelectNodes(TAG_FEATURE);
                            foreach (XmlNode fel in featurelist)
                            {
                                if (fel.Attributes.GetNamedItem(ATT_NAME).InnerText == feat.GetName())
                                {
                                    fel.InnerXml = feat.FeatureXmlElement.InnerXml;
                                    return true;
                                }
                            }
                        }
                        // Reached when bOverwrite is false or no Feature name matches, so two
                        // Features with the same Name can end up side by side.
                        m_xmlObj.InsertAfter(xmlNode, featureNode);
                    }
                    else if (lastNode != null)
                        m_xmlObj.InsertAfter(xmlNode, lastNode);
                    else
                        m_xmlObj.InsertBefore(xmlNode, m_xmlObj.ChildNodes.Item(0));
                }
                else
                {
                    // An empty block simply takes the Feature as its only child.
                    m_xmlObj.AppendChild(xmlNode);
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
        /// Służy do wstawienia elementu XML do bloku budżetu w kontrolowanej kolejności
        /// </summary>
        /// <param name="xmlObj">obiekt wstawiany</param>
        /// <param name="nIdx">indeks wstawianego elementu</param>
        /// <returns></returns>
        public bool InsertElement(TalnoRo xmlObj, int nIdx)
        {
            // nIdx uses the combined numbering also used by GetElement. For example, children
            // [group{C, C}, Section, group{C}] give the first two Columns 0 and 1, the Section 2
            // and the last Column 3. The object then takes the position of the element found at
            // nIdx.
            try
            {
                int tmpIdx = -1;
                foreach (XmlNode node in m_xmlObj.ChildNodes)
                {
                    if (node.Name ==
                        NS_COL_PREFIX + ":" + TAG_ATHCOLUMN)
                    {
                        foreach (XmlNode subNode in node.ChildNodes)
                        {
                            if (subNode.Name == TAG_COLUMN)
                            {
                                tmpIdx++;
                                if (tmpIdx == nIdx)
                                {
                                    // The object is dispatched on its runtime class name, which
                                    // has to equal "Section" or "Column". An instance of any other
                                    // class, subclasses included, makes the method return false.
                                    string strTypeName = xmlObj.GetType().Name;
                                    switch (strTypeName)
                                    {
                                        case Section.TAG_SECTION:
                                            if (subNode.PreviousSibling == null)
                                            {
                                                // gdy komórka była pierwszym dzieckiem ColumnX
                                                // blok wstawiany jest przed ColumnX
                                                m_xmlObj.InsertBefore(((Section)xmlObj).SectionXmlElement, node);
                                                return true;
                                            }
                                            //tutaj zachodzi podział ColumnXElement na dwie części
                                            // gdy komórka nie była pierwszym dzieckiem ColumnX
                                            CYSATOROverheadsColumn oldColumn = new CYSATOROverheadsColumn();
                                            // Splitting: the target Column and every sibling after
                                            // it are moved into a second group. For example
                                            // group{C0, C1, C2} with nIdx = 1 becomes group{C0},
                                            // Section, group{C1, C2}, so the Section takes index
                                            // 1.
                                            oldColumn.Create(m_xmlDoc, m_xmlObj);
                                            XmlNode tmpNode = subNode;
                                            while (tmpNode != null)
                                            {
                                                Column tmpCol = new Column(m_xmlDoc, oldColumn.CYSATORColumnParentNode);
                                                tmpCol.Create(tmpNode);
                                                // NextSibling is read before RemoveChild because a
                                                // removed node no longer has a sibling to continue
                                                // from.
                                                XmlNode tmpNodeBis = tmpNode.NextSibling;
                                                node.RemoveChild(tmpNode);
                                                tmpNode = tmpNodeBis;
                                                // Every node after the target is moved, not only
                                                // Column elements.
                                                oldColumn.PutColumnNS(tmpCol);
                                            }
                                            // Both nodes are inserted directly after the old
                                            // group. The Section goes in second, which pushes the
                                            // new group behind it, so the order comes out as old
                                            // group, Section, new group.
                                            m_xmlObj.InsertAfter(oldColumn.CYSATORColumnXmlElement, node);
                                            m_xmlObj.InsertAfter(((Section)xmlObj).SectionXmlElement, node);
                                            return true;

                                        case TAG_COLUMN:
                                            //wstawienie nowej komórki do ColumnX
                                            node.InsertBefore(((Column)xmlObj).ColumnXmlElement, subNode);
                                            return true;
                                    }
                                    // The index matched but the object is neither a Section nor a
                                    // Column, so nothing is inserted.
                                    return false;
                                }
                            }
                        }
                        // After a group, the loop moves on without testing the group as a Section.
                        // Groups add to the counter only through the Columns they hold.
                        continue;
                    }
                    if (node.Name ==
                        TAG_SECTION)
                    {
                        // A nested Section takes the next combined index, after the Columns of any
                        // group before it.
                        tmpIdx++;
                        if (tmpIdx == nIdx)
                        {
                            string strTypeName = xmlObj.GetType().Name;
                            switch (strTypeName)
                            {
                                case TAG_SECTION:
                                    //wstawienie nowego bloku 'na ostatnie pierwsze' miejsce 
                                    m_xmlObj.InsertBefore(((Section)xmlObj).SectionXmlElement, node);
                                    return true;

                                case TAG_COLUMN:
                                    // For a Column, a group directly in front of the target
                                    // Section is reused by appending to its end. For example
                                    // [group{C0}, Section] with nIdx = 1 becomes [group{C0, new},
                                    // Section], and the new Column gets index 1.
                                    if (node.PreviousSibling != null && node.PreviousSibling.Name ==
                                        NS_COL_PREFIX + ":" + TAG_ATHCOLUMN)
                                    {//poprzednik przechowuje komórki typu Column
                                        //wstawienie nowej komórki do ColumnX
                                        node.PreviousSibling.AppendChild(((Column)xmlObj).ColumnXmlElement);
                                        return true;
                                    }
                                    else
                                    {//tutaj zachodzi tworzenie obiektu ColumnXElement i wstawienie Column
                                        // Without a group right before the target Section, a new
                                        // group holding only this Column is made and put in front
                                        // of that Section.
                                        CYSATOROverheadsColumn newColumn = new CYSATOROverheadsColumn();
                                        newColumn.Create(m_xmlDoc, m_xmlObj);
                                        newColumn.PutColumnNS((Column)xmlObj);
                                        m_xmlObj.InsertBefore(newColumn.CYSATORColumnXmlElement, node);
                                        return true;
                                    }
                            }
                            return false;
                        }
                    }
                }

                // The index was past every counted element, so the object goes after the last
                // Section or group, before Surcharges, Summary and Features. A Column gets a new
                // group of its own rather than joining an existing one.
                string strTypeName1 = xmlObj.GetType().Name;
                switch (strTypeName1)
                {
                    case TAG_SECTION:
                        //wstawienie nowego bloku jako ostatni element
                        return PutSection((Section)xmlObj);
                    case TAG_COLUMN:
                        // Past the end, a Column always gets a new group of its own through
                        // PutColumnNS.
                        return PutColumnNS((Column)xmlObj);
                }
                // The index was past the end and the type is neither Section nor Column, so false
                // is returned with no error recorded.
                return false;
            }
            catch (Exception ex)
            {
                m_strLastError = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Służy do wstawienia elementu typu Column do bloku budżetu w kontrolowanej kolejności
        /// </summary>
        /// <param name="col">wstawiany element</param>
        /// <param name="nIdx">indeks wstawianego elementu</param>
        /// <returns></returns>
        public bool InsertColumn(Column col, int nIdx)
        {
            // Unlike InsertElement, the index here counts Columns only, across all groups, and
            // Sections are ignored.
            try
            {
                // scanning ChildNodes for element existing in same place
                int tmpIdx = -1;
                foreach (XmlNode node in m_xmlObj.ChildNodes)
                {
                    if (node.Name == NS_COL_PREFIX+":"+TAG_ATHCOLUMN)
                    {
                        foreach (XmlNode subNode in node.ChildNodes)
                        {
                            if (subNode.Name == TAG_COLUMN)
                            {
                                tmpIdx++;
                                if (tmpIdx == nIdx)
                                {
                                    // The new Column goes just before the Column at nIdx in that
                                    // Column's group and takes over its index.
                                    node.InsertBefore(col.ColumnXmlElement, subNode);
                                    return true;
                                }
                            }
                        }
                    }
                }

                // When nIdx matched nothing (past the end or negative), the Column is added to the
                // end of the last group, or a first group is created. For example with Columns 0
                // to 2 and nIdx = 5, it becomes index 3.
                return PutColumn(col);
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }
       /// <summary>
       /// Służy do wstawienia obiektu typu Section w kontrolowanej kolejności
       /// </summary>
       /// <param name="sec"> typu Section</param>
       /// <param name="nIdx">Indeks typu Section</param>
       /// <returns></returns>
        public bool InsertSection(Section sec, int nIdx)
        {
            try
            {
                // This section's own Sections are indexed 0-based. If nIdx is at or past the
                // count, PutSection is used instead.
                XmlNodeList sections = m_xmlObj.SelectNodes(Section.TAG_SECTION);
                if (sections.Count > 0)
                {
                    if (nIdx >= sections.Count)
                    {
                        return PutSection(sec);
                    }
                    else
                    {
                        // The new Section is placed right before the existing Section at nIdx, so
                        // it takes that index.
                        m_xmlObj.InsertBefore(sec.SectionXmlElement, sections.Item(nIdx));
                        return true;
                    }
                }
                else
                {
                    return PutSection(sec);
                }
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }// end try .. catch
        }
        /// <summary>
        /// Służy do pobrania opisu
        /// </summary>
        /// <returns></returns>
        public string GetDescription()
        {
            try
            {
                // Returns this section's own Description. With none, the exception is recorded and
                // an empty string is returned.
                return m_xmlObj.SelectSingleNode(Section.TAG_DESCRIPTION).InnerText;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return "";
            }
        }
        
        /// <summary>
        /// Służy do pobrania elementu CYSATOROverheadsColumn
        /// </summary>
        /// <param name="nIdx">indeks pobieranego elementu</param>
        /// <returns></returns>
        public CYSATOROverheadsColumn GetCYSATOROverheadsColumn(int nIdx)
        {
            try
            {
                // The wrapper is made empty and bound by one of the two Create calls below.
                CYSATOROverheadsColumn cysatorColumn = new CYSATOROverheadsColumn();
                XmlNodeList columns = m_xmlObj.SelectNodes("*[name()='" + NS_COL_PREFIX + ":" + TAG_ATHCOLUMN + "']");
                if (columns.Count == 0)//If not found in current node look also in parent nodes
                {
                    XmlNode parentNode = m_xmlObj.ParentNode;
                    // Walks up from the parent until an ancestor in the estimate namespace is
                    // found. If none exists, parentNode becomes null, the next NamespaceURI access
                    // throws, and null is returned with the error recorded.
                    while (parentNode.NamespaceURI != NS_ESTIMATEBASE)
                    {
                        parentNode = parentNode.ParentNode;
                    }
                    // In this branch nIdx is ignored when choosing the group. The first group
                    // anywhere below that ancestor is used, in document order.
                    cysatorColumn.Create(((XmlElement)parentNode).GetElementsByTagName(NS_COL_PREFIX + ":" + TAG_ATHCOLUMN).Item(0));
                }
                else
                {
                    // Only this section's own groups are searched. An index out of range gives a
                    // null node, so Create is called with null.
                    cysatorColumn.Create(columns.Item(nIdx));		
                }

                // When Create left no element bound, null is returned instead of an empty wrapper.
                if (cysatorColumn.CYSATORColumnXmlElement == null) return null;
                // The locator is built from this section's Locator and nIdx, even when the group
                // was found in an ancestor.
                cysatorColumn.SetLocator(Locator, nIdx, NS_COL_PREFIX + ":" + TAG_ATHCOLUMN);
                return cysatorColumn;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return null;
            }
        }
        /// <summary>
        /// Służy do pobrania bloku typu Section
        /// </summary>
        /// <param name="nIdx">indeks pobieranego elementu</param>
        /// <returns></returns>
        public Section GetSection(int nIdx)
        {
            try
            {
                int tmpIdx = -1;
                // The wrapper gets this element as its parent node, so its Parent property gives a
                // wrapper of this block.
                Section sec = new Section(m_xmlDoc, m_xmlObj);
                foreach (XmlNode node in m_xmlObj.ChildNodes)
                {
                    if (node.Name == Section.TAG_SECTION)
                    {
                        // Only direct Section children are counted. Groups and Columns do not
                        // shift this index, unlike GetElement.
                        tmpIdx++;
                        if (tmpIdx == nIdx)
                        {
                            sec.SectionXmlElement = (XmlElement)node;
                            // The locator is set from this section's Locator, the 0-based index
                            // and the Section tag.
                            sec.SetLocator(Locator, nIdx, Section.TAG_SECTION);
                            return sec;
                        }
                    }
                }
                // An index past the last Section, or a negative one, gives null with no error
                // recorded.
                return null;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return null;
            }
        }
        /// <summary>
        /// Służy do pobrania obiektu Surcharge
        /// </summary>
        /// <param name="nIdx">indeks pobieranego obiektu</param>
        /// <returns></returns>
        public Surcharge GetSurcharge(int nIdx)
        {
            try
            {
                int tmpIdx = -1;
                // Surcharges are indexed 0-based among direct Surcharge children only.
                Surcharge sur = new Surcharge(m_xmlDoc, m_xmlObj);
                foreach (XmlNode node in ((XmlElement)(m_xmlObj)).ChildNodes)
                {
                    if (node.Name == Section.TAG_SURCHARGE)
                    {
                        tmpIdx++;
                        if (tmpIdx == nIdx)
                        {
                            // The node is bound through the Surcharge's own Create. A false result
                            // gives null.
                            if (sur.Create(node))
                                return sur;
                            else
                                return null;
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
        /// <summary>
        /// Służy do pobierania Summary
        /// </summary>
        /// <returns></returns>
        public override Summary GetSummary()
        {
            try
            {
                // The first Summary child is returned. PutSummary updates that same first Summary
                // in place.
                Summary SummaryList = new Summary(m_xmlDoc, m_xmlObj);
                foreach (XmlNode node in ((XmlElement)(m_xmlObj)).ChildNodes)
                {
                    if (node.Name == TAG_SUMMARY)
                    {
                        SummaryList.SummaryXmlElement = node;
                        return SummaryList;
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
        /// <summary>
        /// Służy do pobrania Feature
        /// </summary>
        /// <param name="nIdx">indeks pobieranego elementu</param>
        /// <returns></returns>
        public Feature GetFeature(int nIdx)
        {
            try
            {
                int tmpIdx = -1;
                // Only Feature children advance the index. The found Feature gets a locator built
                // from this section's Locator.
                Feature feat = new Feature(m_xmlDoc, m_xmlObj);
                foreach (XmlNode node in m_xmlObj.ChildNodes)
                {
                    if (node.Name == Section.TAG_FEATURE)
                    {
                        tmpIdx++;
                        if (tmpIdx == nIdx)
                        {
                            feat.FeatureXmlElement = (XmlElement)node;
                            feat.SetLocator(Locator, nIdx, Section.TAG_FEATURE);
                            return feat;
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
        /// <summary>
        /// Służy do pobania obiektu Feature
        /// </summary>
        /// <param name="strNazwa">strNazwa Obiektu</param>
        /// <returns></returns>
        public Feature GetFeature(string strNazwa)
        {
            try
            {
                // This counter is incremented before the comparison, so it is 1-based, and one less
                // is given to SetLocator, 0-based as in GetFeature(int).
                int tmpIdx = 0;
                Feature feat = new Feature(m_xmlDoc, m_xmlObj);
                foreach (XmlNode node in m_xmlObj.ChildNodes)
                {
                    if (node.Name == Section.TAG_FEATURE)
                    {
                        tmpIdx++;
                        // A Feature without a Name attribute throws here, so the method returns
                        // null with the error recorded even if a later Feature would match.
                        if (node.Attributes.GetNamedItem(ATT_NAME).InnerText == strNazwa)
                        {
                            feat.FeatureXmlElement = (XmlElement)node;
                            feat.SetLocator(Locator, tmpIdx - 1, Section.TAG_FEATURE);
                            return feat;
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
       /// <summary>
       /// Służy do pobrania komórki obiektu Column
       /// </summary>
       /// <param name="nIdx">indeks komórki</param>
       /// <returns></returns>
        public Column GetColumn(int nIdx)
        {
            try
            {
                // tmpIdx is the global Column index across all groups and is what nIdx is compared
                // with. tmpIdxPar is the 1-based number of the current group, and tmpIdxChld is
                // the 0-based position among Columns inside that group.
                string strLocator = "";
                int tmpIdx = -1;
                int tmpIdxPar = 0;
                int tmpIdxChld = 0;
                Column col = new Column(m_xmlDoc, m_xmlObj);
                foreach (XmlNode node in m_xmlObj.ChildNodes)
                {
                    if (node.Name == NS_COL_PREFIX + ":" + TAG_ATHCOLUMN)
                    {
                        tmpIdxChld = 0;
                        // Each group raises the group number, including groups that hold no
                        // Column.
                        tmpIdxPar++;
                        foreach (XmlNode subNode in node.ChildNodes)
                        {
                            if (subNode.Name == TAG_COLUMN)
                            {
                                tmpIdx++;
                                if (tmpIdx == nIdx)
                                {
                                    col.ColumnXmlElement = (XmlElement)subNode;
                                    // For example, with groups {C, C} and {C} and nIdx = 2, the
                                    // Column is the first of group 2. The locator becomes Locator
                                    // + "/ovColumn:CYSATOROverheadsColumn[2]", and 0 is passed as
                                    // the child index.
                                    strLocator = Locator + "/" + NS_COL_PREFIX + ":" + TAG_ATHCOLUMN + "[" + tmpIdxPar.ToString() + "]";
                                    col.SetLocator(strLocator, tmpIdxChld , TAG_COLUMN);
                                    return col;
                                }
                                // Only Column children move the in-group position, so other nodes
                                // inside a group do not shift it.
                                tmpIdxChld++;
                            }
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
        /// <summary>
        /// Służy do pobrania ilości blokówekSection
        /// </summary>
        /// <returns></returns>
        public int GetSectionCount()
        {
            try
            {
                // Counts direct Section children only, not Sections nested deeper.
                int nCnt = 0;
                foreach (XmlNode node in m_xmlObj.ChildNodes)
                {
                    if (node.Name == Section.TAG_SECTION)
                    {
                        nCnt++;
                    }
                }
                return nCnt;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return 0;
            }
        }
        /// <summary>
        /// Służy do pobrania ilości komórek Column
        /// </summary>
        /// <returns></returns>
        public int GetColumnCount()
        {
            try
            {
                // Counts Column elements directly inside every group of this block.
                int nCnt = 0;
                foreach (XmlNode node in m_xmlObj.ChildNodes)
                {
                    if (node.Name == NS_COL_PREFIX + ":" + TAG_ATHCOLUMN)
                    {
                        foreach (XmlNode subNode in node.ChildNodes)
                        {
                            if (subNode.Name == TAG_COLUMN)
                            {
                                nCnt++;
                            }
                        }
                    }
                }
                return nCnt;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return 0;
            }
        }
        /// <summary>
        /// Służy do pobrania ilości komórek
        /// </summary>
        /// <returns></returns>
        public int GetSectionColumnCount()
        {
            try
            {
                // This is the size of the combined index used by GetElement and InsertElement.
                // Valid lookups run from 0 to this count minus one, and in InsertElement any index
                // at or past it falls through to PutSection or PutColumnNS.
                return GetSectionCount() + GetColumnCount();
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return 0;
            }
        }
        /// <summary>
        /// Służy do pobrania Noda na podstawie XPATH'a
        /// </summary>
        /// <param name="strXPath">wskazanie XPATH Noda</param>
        /// <returns></returns>
        public XmlNode GetNode(string strXPath)
        {
            // The search starts at the bound element, or at the whole document when no element is
            // bound.
            NodeFindData data = new NodeFindData();

            if (m_xmlObj == null)
            {
                data.node = m_xmlDoc;
            }
            else
            {
                data.node = m_xmlObj;
            }

            // The ovColumn prefix is registered with this namespace URI, so XPath expressions may
            // use it.
            data.strPrefixes = new string[] { NS_COL_PREFIX 
            };
            data.strNamespaces = new string[] {
                "urn:CYSATOR3overheadsColumnBASE"
            };

            return this.GetNodeByXPath(data, strXPath);
        }                
        /// <summary>
        /// Służy do pobierania wybranego elementu
        /// </summary>
        /// <param name="nIdx">indeks pobieranego elementu</param>
        /// <returns></returns>
         public TalnoRo GetElement(int nIdx)
        {
            try
            {
                // Same combined numbering as InsertElement: Sections and Columns inside groups
                // share one counter in document order.
                int tmpIdx = -1;
                foreach (XmlNode node in m_xmlObj.ChildNodes)
                {
                    switch (node.Name)
                    {
                        case Section.TAG_SECTION:
                            tmpIdx++;
                            // Inside the switch, continue moves on to the next child, skipping
                            // Sections before the wanted index.
                            if (tmpIdx != nIdx) continue;
                            // This constructor creates an extra detached element, which Create
                            // then replaces with the found node.
                            Section section = new Section(m_xmlDoc);
                            if (section.Create(node))
                            {
                                return section;
                            }
                            else
                            {
                                return null;
                            }
                        case NS_COL_PREFIX + ":" + TAG_ATHCOLUMN:
                            foreach (XmlNode subNode in node.ChildNodes)
                            {
                                if (subNode.Name == TAG_COLUMN)
                                {
                                    tmpIdx++;
                                    if (tmpIdx == nIdx)
                                    {
                                        Column column = new Column(m_xmlDoc);
                                        if (column.Create(subNode))
                                        {
                                            return column;
                                        }
                                        else
                                        {
                                            return null;
                                        }
                                    }
                                }                                                                         
                            }
                            // After a group's Columns are counted, the loop moves on. Children of
                            // other kinds pass through the switch without changing the counter.
                            continue;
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
        /// <summary>
        /// Służy do usunięcia wszystkich tagów Surcharge w Sectionie
        /// </summary>
        /// <returns></returns>
        public bool RemoveAllSurcharges()
        {
            try
            {
                bool bDone = false;
                // Removing a child while its parent's ChildNodes is being enumerated can end or
                // skip the rest of that pass, so passes repeat until one finds no Surcharge. The
                // result is true even when there was nothing to remove.
                while (!bDone)
                {
                    bDone = true;
                    foreach (XmlNode node in m_xmlObj.ChildNodes)
                    {
                        if (node.Name == Section.TAG_SURCHARGE)
                        {
                            m_xmlObj.RemoveChild(node);
                            bDone = false;
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }
    }
}
