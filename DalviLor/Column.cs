namespace DalviLor
{
    using System;
    using System.Xml;

    /// <summary>
    /// Reads and writes m_xmlDoc, m_xmlObj, m_strLastError, Locator and TAG_DESCRIPTION, none of
    /// which is declared in this class, so they come from TalnoRo.
    /// </summary>
    public class Column : TalnoRo
    {
        /// <summary>
        /// Namespace URI that GetCYSATORResource climbs the ancestors to find when this column
        /// holds no resource container of its own.
        /// </summary>
        private const string NS_OVCATALOGUEBASE = "urn:CYSATOR3overheadsCatalogueBASE";
        private const string TAG_COLUMN = "Column";
        private const string TAG_VERSION = "Version";
        private const string TAG_NAME = "Name";
        private const string TAG_UNIT = "Unit";
        private const string TAG_BASE = "Base";
        private const string TAG_EXTANT = "ExtantLME";
        /// <summary>
        /// Combined with NS_RES_PREFIX into the qualified name "resource:CYSATORResource"; every
        /// lookup matches that exact name, so a container written with any other prefix is not
        /// found.
        /// </summary>
        private const string TAG_ATHRESOURCE = "CYSATORResource";
        /// <summary>
        /// ResourceIDs, ResourceQts and ResourceAlt are written by appending at the end of the
        /// column, outside the ordered scheme the other Put methods keep.
        /// </summary>
        private const string TAG_RESOURCEIDS = "ResourceIDs";
        private const string TAG_RESOURCEQTS = "ResourceQts";
        private const string TAG_RESOURCEALT = "ResourceAlt";
        private const string ATT_RESID = "ResID";
        private const string ATT_TYPE = "Type";
        private const string NS_RES_PREFIX = "resource";
        private const string TAG_FACTORS = "Factors";
        private const string TAG_PRICE = "Price";
        private const string ATT_CURRENCY = "Currency";
        private const string TAG_QUANTITYSURVEY = "QuantitySurvey";
        private const string TAG_SURCHARGE = "Surcharge";
        private const string TAG_SUMMARY = "Summary";
        private const string TAG_FEATURE = "Feature";
        private const string TAG_RESOURCE = "Resource";
        private const string ATT_NAME = "Name";
        private const string TAG_MULTIPLICITY = "Multiplicity";
        /// <summary>
        /// Holds the last value computed by ActualExtantID. The constructors and the Create
        /// overloads that build a new element reset it to 0, while Create(XmlNode) leaves it as it
        /// was.
        /// </summary>
        private uint m_unExtantID;

        /// <summary>
        /// Exposes the wrapped node; the setter rebinds the wrapper without touching m_xmlDoc,
        /// which is how GetInnerColumn points a new Column at an existing sub-column element.
        /// </summary>
        public XmlNode ColumnXmlElement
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

        /// <summary>
        /// Returns one more than the highest ID among all ExtantLME descendants, so a new extant
        /// can take an ID not yet in use. For example, extants with IDs 3, 7 and 5 give 8, and a
        /// column with no extants gives 1. Each read recomputes the value and overwrites
        /// m_unExtantID.
        /// </summary>
        public uint ActualExtantID
        {
            get
            {
                // ExtantCount and GetExtant both search all descendants, so extants inside
                // sub-columns take part in the maximum.
                int count = this.ExtantCount();
                m_unExtantID = 0;
                for(int i = 0; i < count; i++)
                {
                    // Every index from 0 to count-1 has an element, because GetExtant draws on the
                    // same descendant list that ExtantCount counts.
                    uint unID = this.GetExtant(i).GetID();
                    if(unID > m_unExtantID)
                        m_unExtantID = unID;
                }
                return(++m_unExtantID);
            }
        }

        public TalnoRo Parent
        {
            get
            {
                try
                {
                    // The column is expected to sit in a container element whose parent is a
                    // Section or an Estimate, hence the two ParentNode steps. A detached column
                    // has no parent, so the access throws and null is returned with the message
                    // kept; any other grandparent name also gives null, but without an error
                    // message.
                    switch(m_xmlObj.ParentNode.ParentNode.Name)
                    {
                        case "Section":
                        {
                            // Builds a fresh wrapper over the same grandparent node, so changes
                            // made through the returned object land in this document.
                            Section sec = new Section(m_xmlDoc);
                            sec.Create(m_xmlObj.ParentNode.ParentNode);
                            return(sec);
                        }
                        case "Estimate":
                        {
                            Estimate est = new Estimate(m_xmlDoc);
                            est.Create(m_xmlObj.ParentNode.ParentNode);
                            return(est);
                        }
                    }
                    return(null);
                }
                catch(Exception xcp)
                {
                    m_strLastError = xcp.Message;
                    return(null);
                }
            }
        }

        /// <summary>
        /// Builds a new, detached Column element in parentDoc; it becomes part of the tree only
        /// when some parent inserts it.
        /// </summary>
        public Column(XmlDocument parentDoc)
        {
            m_unExtantID = 0;
            m_xmlDoc = parentDoc;
            m_xmlObj = m_xmlDoc.CreateElement(TAG_COLUMN);
        }
        
        public Column(XmlDocument parentDoc,XmlNode columnNode)
        {
            m_unExtantID = 0;
            m_xmlDoc = parentDoc;
            m_xmlObj = m_xmlDoc.CreateElement(TAG_COLUMN); 
        }

        /// <summary>
        /// Sets neither m_xmlDoc nor m_xmlObj here; Create(XmlDocument) or Create(XmlNode) has to
        /// run before the other members are used.
        /// </summary>
        public Column()
        {
            m_unExtantID = 0;
        }

        /// <summary>
        /// Binds to parentDoc and replaces the wrapped node with a new detached Column element,
        /// dropping any previous binding of this wrapper.
        /// </summary>
        public bool Create(XmlDocument parentDoc)
        {
            try
            {
                m_unExtantID = 0;
                m_xmlDoc = parentDoc;
                m_xmlObj = m_xmlDoc.CreateElement(TAG_COLUMN);
                return(true);
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(false);
            }
        }

        /// <summary>
        /// Reuses the current m_xmlDoc and creates a new detached element; if no document has been
        /// bound, CreateElement throws and false is returned.
        /// </summary>
        public override bool Create()
        {
            try
            {
                m_unExtantID = 0;
                m_xmlObj = m_xmlDoc.CreateElement(TAG_COLUMN);
                return(true);
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(false);
            }
        }

        /// <summary>
        /// Wraps an existing Column node instead of building one, taking its document from
        /// OwnerDocument so new children are created in the same document. A null node returns
        /// false without setting m_strLastError.
        /// </summary>
        public bool Create(XmlNode columnNode)
        {
            try
            {
                if(columnNode==null) return(false);
                m_xmlDoc = columnNode.OwnerDocument;
                m_xmlObj = columnNode;
                return(true);
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(false);
            }
        }

        /// <summary>
        /// Version is kept as the first child. An existing Version has its text overwritten;
        /// otherwise the new element goes in front of all other children, or is appended when there
        /// are none.
        /// </summary>
        public bool PutColumnVersion(double dVersion)
        {
            try
            {
                XmlElement nodVersion = m_xmlDoc.CreateElement(TAG_VERSION);
                // ToString follows the current culture, so a comma separator is turned into a dot
                // to store a culture-neutral value. For example, 2.5 formats as "2,5" under a
                // comma culture and is stored as "2.5"; the getters reverse the swap before
                // parsing.
                nodVersion.InnerText = dVersion.ToString().Replace(',','.');
                if(m_xmlObj.ChildNodes.Count > 0)
                {
                    for(int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        // Only direct children are checked, so a Version inside a sub-column is
                        // never mistaken for this column's own.
                        if(m_xmlObj.ChildNodes.Item(i).Name == TAG_VERSION)
                        {
                            m_xmlObj.ChildNodes.Item(i).InnerText = dVersion.ToString().Replace(',','.');
                            return(true);
                        }
                    }
                    // Reached only when children exist but none is a Version; inserting before the
                    // first child keeps Version at the front.
                    m_xmlObj.InsertBefore(nodVersion,m_xmlObj.ChildNodes.Item(0));
                }
                else
                    m_xmlObj.AppendChild(nodVersion);
                return(true);
            }							
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(false);
            }
        }
        
        /// <summary>
        /// Name follows Version. The scan remembers the last child whose tag must precede Name and
        /// inserts after it, and a Name already present is updated in place. The other ordered Put
        /// methods below work the same way with longer predecessor lists, which keeps the children
        /// in schema order.
        /// </summary>
        public bool PutName(string strName)
        {
            try
            {
                XmlElement nodName = m_xmlDoc.CreateElement(TAG_NAME);
                nodName.InnerText = strName;
                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    XmlNode nodPrevious = null;
                    // The loop does not stop at the first predecessor, so when predecessor tags
                    // repeat the last one wins and the new node lands after the whole group.
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        switch (m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case TAG_VERSION:
                                nodPrevious = m_xmlObj.ChildNodes.Item(i);
                                break;
                            case TAG_NAME:
                                m_xmlObj.ChildNodes.Item(i).InnerText = strName;
                                return true;
                        }
                    }
                    // With no predecessor present the new element goes to the front. For example,
                    // children [Factors, Price] become [Name, Factors, Price].
                    if (nodPrevious != null)
                        m_xmlObj.InsertAfter(nodName, nodPrevious);
                    else
                        m_xmlObj.InsertBefore(nodName, m_xmlObj.ChildNodes.Item(0));
                }
                else
                    m_xmlObj.AppendChild(nodName);
                return (true);
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(false);
            }
        }
        
        /// <summary>
        /// Unit follows Version and Name. For example, children [Version, Name, Factors] become
        /// [Version, Name, Unit, Factors], since Name is the last predecessor the scan meets.
        /// </summary>
        public bool PutUnit(string strUnit)
        {
            try
            {
                XmlElement nodUnit = m_xmlDoc.CreateElement(TAG_UNIT);
                nodUnit.InnerText = strUnit;
                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    XmlNode nodPrevious = null;
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        switch (m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case TAG_VERSION:
                            case TAG_NAME:
                                nodPrevious = m_xmlObj.ChildNodes.Item(i);
                                break;
                            case TAG_UNIT:
                                m_xmlObj.ChildNodes.Item(i).InnerText = strUnit;
                                return true;
                        }
                    }
                    if (nodPrevious != null)
                        m_xmlObj.InsertAfter(nodUnit, nodPrevious);
                    else
                        m_xmlObj.InsertBefore(nodUnit, m_xmlObj.ChildNodes.Item(0));
                }
                else
                    m_xmlObj.AppendChild(nodUnit);
                return (true);
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(false);
            }
        }

        /// <summary>
        /// Description follows Version, Name and Unit; TAG_DESCRIPTION is not one of this class's
        /// constants and comes from the inherited members.
        /// </summary>
        public bool PutDescription(string strDescription)
        {
            try
            {
                XmlElement nodDescription = m_xmlDoc.CreateElement(TAG_DESCRIPTION);
                nodDescription.InnerText = strDescription;
                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    XmlNode nodPrevious = null;
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        switch (m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case TAG_VERSION:
                            case TAG_NAME:
                            case TAG_UNIT:
                                nodPrevious = m_xmlObj.ChildNodes.Item(i);
                                break;
                            case TAG_DESCRIPTION:
                                m_xmlObj.ChildNodes.Item(i).InnerText = strDescription;
                                return true;
                        }
                    }
                    if (nodPrevious != null)
                        m_xmlObj.InsertAfter(nodDescription, nodPrevious);
                    else
                        m_xmlObj.InsertBefore(nodDescription, m_xmlObj.ChildNodes.Item(0));
                }
                else
                    m_xmlObj.AppendChild(nodDescription);
                return (true);
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(false);
            }
        }

        /// <summary>
        /// Base follows Version, Name, Unit and Description; the text is stored exactly as given,
        /// with no number formatting.
        /// </summary>
        public bool PutBase(string strBase)
        {
            try
            {
                XmlElement nodBase = m_xmlDoc.CreateElement(TAG_BASE);
                nodBase.InnerText = strBase;
                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    XmlNode nodPrevious = null;
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        switch (m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case TAG_VERSION:
                            case TAG_NAME:
                            case TAG_UNIT:
                            case TAG_DESCRIPTION:
                                nodPrevious = m_xmlObj.ChildNodes.Item(i);
                                break;
                            case TAG_BASE:
                                m_xmlObj.ChildNodes.Item(i).InnerText = strBase;
                                return true;
                        }
                    }
                    if (nodPrevious != null)
                        m_xmlObj.InsertAfter(nodBase, nodPrevious);
                    else
                        m_xmlObj.InsertBefore(nodBase, m_xmlObj.ChildNodes.Item(0));
                }
                else
                    m_xmlObj.AppendChild(nodBase);
                return (true);
            }							
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(false);
            }
        }

        /// <summary>
        /// Multiplicity gets the same comma-to-dot conversion as Version and Price, and the one
        /// formatted string serves both the update and the insert path. GetMultiplicity treats a
        /// missing element as 1.
        /// </summary>
        public bool PutMultiplicity(double multiplicity)
        {
            try
            {
                string localMultiplicity = multiplicity.ToString().Replace(',','.');
                XmlElement nodMultiplicity = m_xmlDoc.CreateElement(TAG_MULTIPLICITY);
                nodMultiplicity.InnerText = localMultiplicity;
                if (m_xmlObj.ChildNodes.Count > 0)
                {
                    XmlNode nodPrevious = null;
                    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
                    {
                        switch (m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case TAG_VERSION:
                            case TAG_NAME:
                            case TAG_UNIT:
                            case TAG_DESCRIPTION:
                            case TAG_BASE:
                                nodPrevious = m_xmlObj.ChildNodes.Item(i);
                                break;
                            
                            case TAG_MULTIPLICITY:
                                m_xmlObj.ChildNodes.Item(i).InnerText = localMultiplicity;
                                return true;
                        }
                    }
                    if (nodPrevious != null)
                        m_xmlObj.InsertAfter(nodMultiplicity, nodPrevious);
                    else
                        m_xmlObj.InsertBefore(nodMultiplicity, m_xmlObj.ChildNodes.Item(0));
                }
                else
                    m_xmlObj.AppendChild(nodMultiplicity);
                return (true);
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(false);
            }
        }

        /// <summary>
        /// Replaces the nIdx-th direct ExtantLME child with the given extant's element. SelectNodes
        /// with a bare name looks only at direct children, and an index with no match yields null,
        /// in which case the extant is appended as the last child of the column.
        /// </summary>
        public bool ModifyExtant(int nIdx,Extant extant)
        {
            try
            {
                XmlNode nodBefore = m_xmlObj.SelectNodes(TAG_EXTANT).Item(nIdx);
                // ReplaceChild takes the old extant out of the tree and puts the given element in
                // its place, moving that element if it already sat elsewhere in the document.
                if(nodBefore!=null) m_xmlObj.ReplaceChild(extant.ExtantXmlElement,nodBefore);
                else m_xmlObj.AppendChild(extant.ExtantXmlElement);
                return(true);
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(false);
            }
        }

        /// <summary>
        /// Extants may repeat, so ExtantLME is itself in the predecessor list and no existing one
        /// is ever replaced; each call adds the extant after the last one already present. The
        /// extant's own element is inserted, so it has to belong to m_xmlDoc, otherwise the insert
        /// throws and false is returned.
        /// </summary>
        public bool PutExtant(Extant extant)
        {
            try
            {
                XmlElement nodExtant = (XmlElement) extant.ExtantXmlElement;
                if(m_xmlObj.ChildNodes.Count>0)
                {
                    XmlNode nodPrevious = null;
                    for(int i=0;i<m_xmlObj.ChildNodes.Count;i++)
                    {
                        switch(m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case TAG_VERSION:
                            case TAG_NAME:
                            case TAG_UNIT:
                            case TAG_DESCRIPTION:
                            case TAG_BASE:
                            case TAG_MULTIPLICITY:
                            case TAG_EXTANT:
                                nodPrevious = m_xmlObj.ChildNodes.Item(i);
                                break;
                        }
                    }
                    // Inserting an element that already sits elsewhere in this document moves it
                    // here, and the Extant wrapper keeps pointing at the same node.
                    if(nodPrevious!=null) m_xmlObj.InsertAfter(nodExtant,nodPrevious);
                    else m_xmlObj.InsertBefore(nodExtant,m_xmlObj.ChildNodes.Item(0));
                }
                else m_xmlObj.AppendChild(nodExtant);
                return(true);
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(false);
            }
        }

        /// <summary>
        /// Factors is a single element. When one exists, only the inner XML of the given element is
        /// copied into it; otherwise the given element is inserted after the last of Version
        /// through ExtantLME.
        /// </summary>
        public bool PutFactors(Factors factors)
        {
            try
            {
                XmlElement nodFactors = (XmlElement) factors.FactorsXmlElement;
                if(m_xmlObj.ChildNodes.Count>0)
                {
                    XmlNode nodPrevious = null;
                    for(int i=0;i<m_xmlObj.ChildNodes.Count;i++)
                    {
                        switch(m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case TAG_VERSION:
                            case TAG_NAME:
                            case TAG_UNIT:
                            case TAG_DESCRIPTION:
                            case TAG_BASE:
                            case TAG_MULTIPLICITY:
                            case TAG_EXTANT:
                                nodPrevious = m_xmlObj.ChildNodes.Item(i);
                                break;
                            case TAG_FACTORS:
                                // The given Factors element is not inserted in this branch, so
                                // later changes made through that wrapper do not reach this
                                // column.
                                m_xmlObj.ChildNodes.Item(i).InnerXml = nodFactors.InnerXml;
                                return true;
                        }
                    }
                    if(nodPrevious!=null) m_xmlObj.InsertAfter(nodFactors,nodPrevious);
                    else m_xmlObj.InsertBefore(nodFactors,m_xmlObj.ChildNodes.Item(0));
                }
                else m_xmlObj.AppendChild(nodFactors);
                return(true);
            }							
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(false);
            }
        }

        /// <summary>
        /// Builds Price with the amount as text and the currency as an attribute, using the same
        /// comma-to-dot conversion as the other numeric writers. For example, 1234.5 under a comma
        /// culture is stored as "1234.5".
        /// </summary>
        public bool PutPrice(double dPrice,string strCurrency)
        {
            try
            {
                XmlElement nodPrice = m_xmlDoc.CreateElement(TAG_PRICE);
                nodPrice.InnerText = dPrice.ToString().Replace(',','.');
                XmlAttribute attPrice = m_xmlDoc.CreateAttribute(ATT_CURRENCY);
                attPrice.InnerText = strCurrency;
                nodPrice.Attributes.Append(attPrice);
                if(m_xmlObj.ChildNodes.Count>0)
                {
                    XmlNode nodPrevious = null;
                    for(int i=0;i<m_xmlObj.ChildNodes.Count;i++)
                    {
                        switch(m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case TAG_VERSION:
                            case TAG_NAME:
                            case TAG_UNIT:
                            case TAG_DESCRIPTION:
                            case TAG_BASE:
                            case TAG_MULTIPLICITY:
                            case TAG_EXTANT:
                            case TAG_FACTORS:
                                nodPrevious = m_xmlObj.ChildNodes.Item(i);
                                break;
                            case TAG_PRICE:
                                // For an existing Price only InnerXml is copied across, so the
                                // element already in the tree stays in place.
                                m_xmlObj.ChildNodes.Item(i).InnerXml = nodPrice.InnerXml;
                                return true;
                        }
                    }
                    if(nodPrevious!=null) m_xmlObj.InsertAfter(nodPrice,nodPrevious);
                    else m_xmlObj.InsertBefore(nodPrice,m_xmlObj.ChildNodes.Item(0));
                }
                else m_xmlObj.AppendChild(nodPrice);
                return(true);
            }							
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(false);
            }
        }

        /// <summary>
        /// QuantitySurvey comes after Price. As with Factors, an existing element keeps its place
        /// and only takes the new inner XML, while a new one is inserted after the last
        /// predecessor.
        /// </summary>
        public bool PutQuantitySurvey(QuantitySurvey qs)
        {
            try
            {
                XmlElement nodSurvey = (XmlElement) qs.QuantitySurveyXmlElement;
                if(m_xmlObj.ChildNodes.Count>0)
                {
                    XmlNode nodPrevious = null;
                    for(int i=0;i<m_xmlObj.ChildNodes.Count;i++)
                    {
                        switch(m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case TAG_VERSION:
                            case TAG_NAME:
                            case TAG_UNIT:
                            case TAG_DESCRIPTION:
                            case TAG_BASE:
                            case TAG_MULTIPLICITY:
                            case TAG_EXTANT:
                            case TAG_FACTORS:
                            case TAG_PRICE:
                                nodPrevious = m_xmlObj.ChildNodes.Item(i);
                                break;
                            case TAG_QUANTITYSURVEY:
                                m_xmlObj.ChildNodes.Item(i).InnerXml = nodSurvey.InnerXml;
                                return true;
                        }
                    }
                    if(nodPrevious!=null) m_xmlObj.InsertAfter(nodSurvey,nodPrevious);
                    else m_xmlObj.InsertBefore(nodSurvey,m_xmlObj.ChildNodes.Item(0));
                }
                else m_xmlObj.AppendChild(nodSurvey);
                return(true);
            }							
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(false);
            }
        }

        /// <summary>
        /// Surcharge may repeat: it is in its own predecessor list, so each call inserts after the
        /// last existing Surcharge and nothing is replaced. RemoveAllSurcharges clears them, and
        /// GetSurcharge reads them by position among direct children.
        /// </summary>
        public bool PutSurcharge(Surcharge surcharge)
        {
            try
            {
                XmlElement nodSURC = (XmlElement) surcharge.SurchargeXmlElement;
                if(m_xmlObj.ChildNodes.Count>0)
                {
                    XmlNode nodPrevious = null;
                    for(int i=0;i<m_xmlObj.ChildNodes.Count;i++)
                    {
                        switch(m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case TAG_VERSION:
                            case TAG_NAME:
                            case TAG_UNIT:
                            case TAG_DESCRIPTION:
                            case TAG_BASE:
                            case TAG_MULTIPLICITY:
                            case TAG_EXTANT:
                            case TAG_FACTORS:
                            case TAG_PRICE:
                            case TAG_QUANTITYSURVEY:
                            case TAG_SURCHARGE:
                                nodPrevious = m_xmlObj.ChildNodes.Item(i);
                                break;
                        }
                    }
                    if(nodPrevious!=null) m_xmlObj.InsertAfter(nodSURC,nodPrevious);
                    else m_xmlObj.InsertBefore(nodSURC,m_xmlObj.ChildNodes.Item(0));
                }
                else m_xmlObj.AppendChild(nodSURC);
                return(true);
            }							
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(false);
            }
        }

        /// <summary>
        /// Overrides the base version. Summary follows the surcharges and is single, so an existing
        /// Summary takes the new inner XML instead of gaining a sibling.
        /// </summary>
        public override bool PutSummary(Summary summary)
        {
            try
            {
                XmlElement nodSummary = (XmlElement) summary.SummaryXmlElement;
                if(m_xmlObj.ChildNodes.Count>0)
                {
                    XmlNode nodPrevious = null;
                    for(int i=0;i<m_xmlObj.ChildNodes.Count;i++)
                    {
                        switch(m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case TAG_VERSION:
                            case TAG_NAME:
                            case TAG_UNIT:
                            case TAG_DESCRIPTION:
                            case TAG_BASE:
                            case TAG_MULTIPLICITY:
                            case TAG_EXTANT:
                            case TAG_FACTORS:
                            case TAG_PRICE:
                            case TAG_QUANTITYSURVEY:
                            case TAG_SURCHARGE:
                                nodPrevious=m_xmlObj.ChildNodes.Item(i);
                                break;
                            case TAG_SUMMARY:
                                m_xmlObj.ChildNodes.Item(i).InnerXml = nodSummary.InnerXml;
                                return true;
                        }
                    }
                    if(nodPrevious!=null) m_xmlObj.InsertAfter(nodSummary,nodPrevious);
                    else m_xmlObj.InsertBefore(nodSummary,m_xmlObj.ChildNodes.Item(0));
                }
                else m_xmlObj.AppendChild(nodSummary);
                return(true);
            }							
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(false);
            }
        }

        /// <summary>
        /// Features may repeat and are kept after Summary. With bOverwrite set, a direct Feature
        /// whose Name attribute equals feature.GetName() takes the new inner XML and nothing is
        /// added; otherwise, or when no name matches, the new Feature is inserted after the last
        /// existing Feature.
        /// </summary>
        public bool PutFeature(Feature feature,bool bOverwrite)
        {
            try
            {
                XmlElement nodFeature = (XmlElement) feature.FeatureXmlElement;
                if(m_xmlObj.ChildNodes.Count>0)
                {
                    XmlNode nodPrevious = null;
                    // Tracks the last Feature separately, since a new feature goes after the
                    // existing features rather than after the last non-Feature predecessor.
                    XmlNode nodPreFeature = null;
                    for(int i=0;i<m_xmlObj.ChildNodes.Count;i++)
                    {
                        switch(m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case TAG_VERSION:
                            case TAG_NAME:
                            case TAG_UNIT:
                            case TAG_DESCRIPTION:
                            case TAG_BASE:
                            case TAG_MULTIPLICITY:
                            case TAG_EXTANT:
                            case TAG_FACTORS:
                            case TAG_PRICE:
                            case TAG_QUANTITYSURVEY:
                            case TAG_SURCHARGE:
                            case TAG_SUMMARY:
                                nodPrevious = m_xmlObj.ChildNodes.Item(i);
                                break;
                            case TAG_FEATURE:
                                nodPreFeature = m_xmlObj.ChildNodes.Item(i);
                                break;
                        }
                    }
                    if(nodPreFeature!=null)
                    {
                        if(bOverwrite)
                        {
                            // Nadpisz wpis o tej samej nazwie (tag Name)
                            XmlNodeList nodes = m_xmlObj.SelectNodes(TAG_FEATURE);
                            foreach(XmlElement nodFEAT in nodes)
                            {
                                // A Feature element without a Name attribute makes GetNamedItem
                                // return null and the comparison throw, so the whole call returns
                                // false.
                                XmlNode nodName = nodFEAT.Attributes.GetNamedItem(ATT_NAME);
                                if(nodName.InnerText==feature.GetName())
                                {
                                    nodFEAT.InnerXml = feature.FeatureXmlElement.InnerXml;
                                    return(true);
                                }
                            }
                        }
                        // Reached with bOverwrite false or with no matching name, so two Features
                        // with the same name can end up side by side.
                        m_xmlObj.InsertAfter(nodFeature,nodPreFeature);
                    }
                    else if(nodPrevious!=null) m_xmlObj.InsertAfter(nodFeature,nodPrevious);
                    else m_xmlObj.InsertBefore(nodFeature,m_xmlObj.ChildNodes.Item(0));
                }
                else m_xmlObj.AppendChild(nodFeature);
                return(true);
            }							
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(false);
            }
        }

        /// <summary>
        /// Column is the last tag in the order. If the column already has a sub-column, the first
        /// one found takes the inner XML of the given column and nothing is added; only a column
        /// without sub-columns gets the given element inserted. PutColumn and InsertColumn add
        /// sub-columns without this replacement.
        /// </summary>
        public bool PutInnerColumn(Column column)
        {
            try
            {
                XmlElement nodSUBCOL = (XmlElement) column.ColumnXmlElement;
                if(m_xmlObj.ChildNodes.Count>0)
                {
                    XmlNode nodPrevious = null;
                    for(int i=0;i<m_xmlObj.ChildNodes.Count;i++)
                    {
                        switch(m_xmlObj.ChildNodes.Item(i).Name)
                        {
                            case TAG_VERSION:
                            case TAG_NAME:
                            case TAG_UNIT:
                            case TAG_DESCRIPTION:
                            case TAG_BASE:
                            case TAG_MULTIPLICITY:
                            case TAG_EXTANT:
                            case TAG_FACTORS:
                            case TAG_PRICE:
                            case TAG_QUANTITYSURVEY:
                            case TAG_SURCHARGE:
                            case TAG_SUMMARY:
                            case TAG_FEATURE:
                                nodPrevious = m_xmlObj.ChildNodes.Item(i);
                                break;
                            case TAG_COLUMN:
                                m_xmlObj.ChildNodes.Item(i).InnerXml = nodSUBCOL.InnerXml;
                                return true;
                        }
                    }
                    if(nodPrevious!=null)
                        m_xmlObj.InsertAfter(nodSUBCOL,nodPrevious);
                    else
                        m_xmlObj.InsertBefore(nodSUBCOL,m_xmlObj.ChildNodes.Item(0));
                }
                else m_xmlObj.AppendChild(nodSUBCOL);
                return(true);
            }							
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(false);
            }
        }

        /// <summary>
        /// The XPath name() test matches the qualified name "resource:CYSATORResource" among direct
        /// children without needing a namespace manager. The nIdx-th match is replaced; with no
        /// match the new container is appended at the end.
        /// </summary>
        public bool ModifyCYSATORResource(int nIdx,CYSATORResource cysatorResource)
        {
            try
            {
                XmlNode nodBefore = m_xmlObj.SelectNodes("*[name()='" + NS_RES_PREFIX + ":" + TAG_ATHRESOURCE + "']").Item(nIdx);
                if(nodBefore!=null) m_xmlObj.ReplaceChild(cysatorResource.CYSATORResourceXmlElement,nodBefore);
                else m_xmlObj.AppendChild(cysatorResource.CYSATORResourceXmlElement);
                return(true);
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(false);
            }
        }

        /// <summary>
        /// Only the first resource:CYSATORResource inside the source is moved here, and it is appended
        /// after all existing children without regard to schema order. When the source has no such
        /// element, Item(0) is null and AppendChild throws, so false is returned.
        /// </summary>
        public bool PutCYSATORResource(CYSATORResource cysatorResource)
        {
            try
            {
                // Which source is searched depends on whether the resource wrapper carries its own
                // document; either way the element found is appended as it is, not cloned.
                if(cysatorResource.XmlDocument!=null)
                {
                    XmlElement nodRes = (XmlElement) cysatorResource.XmlDocument.GetElementsByTagName(NS_RES_PREFIX+":"+TAG_ATHRESOURCE).Item(0);
                    m_xmlObj.AppendChild(nodRes);
                }
                else
                {
                    XmlElement tmpRes = (XmlElement) cysatorResource.CYSATORResourceXmlElement;
                    XmlElement nodRes = (XmlElement) tmpRes.GetElementsByTagName(NS_RES_PREFIX+":"+TAG_ATHRESOURCE).Item(0);
                    m_xmlObj.AppendChild(nodRes);
                }
                return(true);
            }							
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(false);
            }
        }
        
        /// <summary>
        /// Appends the sub-column's element as the last child, with no check for resources and no
        /// replacement of an existing sub-column.
        /// </summary>
        public bool PutColumn(Column col)
        {
            try
            {
                m_xmlObj.AppendChild(col.ColumnXmlElement);
                return(true);
            }							
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(false);
            }
        }

        /// <summary>
        /// A new Resource goes to the last resource:CYSATORResource found, including ones nested in
        /// sub-columns, because the search covers all descendants. If there is none, one is created
        /// under this column.
        /// </summary>
        public bool PutResource(Resource res)
        {
            try
            {
                XmlNodeList nodes = ((XmlElement)m_xmlObj).GetElementsByTagName(NS_RES_PREFIX+":"+TAG_ATHRESOURCE);
                if(nodes.Count>0)
                    nodes.Item(nodes.Count-1).AppendChild(res.ResourceXmlElement);
                else
                {
                    CYSATORResource cysatorRes = new CYSATORResource();
                    cysatorRes.Create(m_xmlDoc,m_xmlObj);
                    cysatorRes.PutResource(res);
                }
                return(true);
            }							
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(false);
            }
        }
        
        public bool InsertResource(Resource res,int nIdx)
        {
            try
            {
                // A column with direct sub-columns refuses resources: the message is stored and
                // false is returned without changing the tree.
                foreach(XmlNode node in m_xmlObj.ChildNodes)
                {
                    if(node.Name == TAG_COLUMN)
                    {
                        m_strLastError = "Kolumna posiada pod-kolumny, więc nie może posiadać zasobów.";
                        return(false);
                    }
                }
                XmlNodeList nodes = ((XmlElement)m_xmlObj).GetElementsByTagName(NS_RES_PREFIX+":"+TAG_ATHRESOURCE);
                if(nodes.Count>0)
                {
                    // The first container in document order receives the resource.
                    XmlNodeList resNodes = ((XmlElement)nodes.Item(0)).GetElementsByTagName(TAG_RESOURCE);
                    // nIdx counts Resource elements in the first resource:CYSATORResource only. An
                    // index at or past the end appends.
                    if(nIdx < resNodes.Count)
                        nodes.Item(0).InsertBefore(res.ResourceXmlElement,resNodes.Item(nIdx));
                    else nodes.Item(0).AppendChild(res.ResourceXmlElement);
                }
                else
                {
                    // With no resource:CYSATORResource present, a new one is created under this column
                    // and receives the resource. nIdx has no effect in that case.
                    CYSATORResource cysatorRes = new CYSATORResource();
                    cysatorRes.Create(m_xmlDoc,m_xmlObj);
                    cysatorRes.PutResource(res);
                }
                return(true);
            }							
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(false);
            }
        }

        /// <summary>
        /// A direct resource:CYSATORResource child blocks adding sub-columns. The check compares the
        /// qualified name, so the prefix must be exactly "resource".
        /// </summary>
        public bool InsertColumn(Column col,int nIdx)
        {
            try
            {
                foreach(XmlNode node in m_xmlObj.ChildNodes)
                {
                    if(node.Name == NS_RES_PREFIX+":"+TAG_ATHRESOURCE)
                    {
                        m_strLastError = "Kolumna posiada zasoby, więc nie może posiadac pod-kolumn.";
                        return(false);
                    }
                }
                // SelectNodes with the bare tag counts direct sub-columns only, and nIdx is a
                // position among them.
                XmlNodeList cols = m_xmlObj.SelectNodes(TAG_COLUMN);
                if(cols.Count>0)
                {
                    // For example, with 2 sub-columns, nIdx 0 inserts before the first, nIdx 2
                    // makes Item return null so InsertBefore appends at the end, and nIdx 5 goes
                    // through PutColumn, which also appends.
                    if(nIdx > cols.Count)
                        return(this.PutColumn(col));
                    else m_xmlObj.InsertBefore(col.ColumnXmlElement,cols.Item(nIdx));
                }
                else return(this.PutColumn(col));
                return(true);
            }							
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(false);
            }
        }

        /// <summary>
        /// Appends a new ResourceIDs element at the end of the column on every call, with each
        /// space-separated ID prefixed by "r". For example, "4 9" is stored as "r4 r9".
        /// </summary>
        public bool PutResourceIDs(string strResourceIDs)
        {
            try
            {
                XmlElement nodIDs = m_xmlDoc.CreateElement(TAG_RESOURCEIDS);
                // If the conversion throws it returns an empty string, and the element is still
                // written, with empty text, and true is returned.
                strResourceIDs = PutRIntoIDs(strResourceIDs);
                nodIDs.InnerText = strResourceIDs;
                m_xmlObj.AppendChild(nodIDs);
                return(true);
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(false);
            }
        }

        /// <summary>
        /// Splits on single spaces, rebuilds the list with an "r" before each part and trims the
        /// trailing space. Runs of spaces yield empty parts, so "1  2" becomes "r1 r r2", and an
        /// empty input becomes "r".
        /// </summary>
        private string PutRIntoIDs(string strIDs)
        {
            try
            {
                string[] arrResIDs = strIDs.Split(' ');
                strIDs = "";
                foreach(string strID in arrResIDs)
                    strIDs += "r" + strID + " ";
                return(strIDs.Trim());
            }							
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return("");
            }
        }

        /// <summary>
        /// Stores the quantities text exactly as given in a new ResourceQts element appended at the
        /// end; repeated calls add further elements.
        /// </summary>
        public bool PutResourceQts(string strResourceQts)
        {
            try
            {
                XmlElement nodQts = m_xmlDoc.CreateElement(TAG_RESOURCEQTS);
                nodQts.InnerText = strResourceQts;
                m_xmlObj.AppendChild(nodQts);
                return(true);
            }							
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(false);
            }
        }

        /// <summary>
        /// Appends a ResourceAlt element holding strAltValue, with the resource ID in its ResID
        /// attribute. The ID is written as a plain integer, without the "r" prefix that
        /// PutResourceIDs adds.
        /// </summary>
        public bool PutResourceAlt(int nResID,string strAltValue)
        {
            try
            {
                XmlElement nodAlt = m_xmlDoc.CreateElement(TAG_RESOURCEALT);
                nodAlt.InnerText = strAltValue;
                XmlAttribute attResID = m_xmlDoc.CreateAttribute(ATT_RESID);
                attResID.InnerText = nResID.ToString();
                nodAlt.Attributes.Append(attResID);
                m_xmlObj.AppendChild(nodAlt);
                return(true);
            }							
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(false);
            }
        }

        /// <summary>
        /// Sets the Type attribute on the column element from the enum. Appending an attribute
        /// whose name is already present replaces the old one, so repeated calls leave a single
        /// Type.
        /// </summary>
        public bool PutType(ColumnType type)
        {
            try
            {
                XmlAttribute attType = m_xmlDoc.CreateAttribute(ATT_TYPE);
                attType.InnerText = ConvertColumnType2String(type);
                m_xmlObj.Attributes.Append(attType);
                return(true);
            }							
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(false);
            }
        }

        /// <summary>
        /// Reads Type back through ConvertString2ColumnType. A missing attribute makes GetNamedItem
        /// return null and the access throw, which yields ColumnType.Other.
        /// </summary>
        public ColumnType GetColumnType()
        {
            try
            {
                return(ConvertString2ColumnType(m_xmlObj.Attributes.GetNamedItem(ATT_TYPE).InnerText));
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(ColumnType.Other);
            }
        }

        public double GetColumnVersion()
        {
            try
            {
                return(Convert.ToDouble(((XmlElement)m_xmlObj).GetElementsByTagName(TAG_VERSION).Item(0).
                    InnerText.Replace(".",System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)));
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(0);
            }
        }

        /// <summary>
        /// GetElementsByTagName searches all descendants in document order, so the first Name is
        /// this column's own when it has one; without one, a sub-column's Name is returned. A
        /// missing Name anywhere gives an empty string.
        /// </summary>
        public string GetName()
        {
            try
            {
                return(((XmlElement)m_xmlObj).GetElementsByTagName(TAG_NAME).Item(0).InnerText);
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return("");
            }
        }

        /// <summary>
        /// Same first-match descendant lookup as GetName, for Unit; an empty string comes back both
        /// for a missing element and for a failure.
        /// </summary>
        public string GetUnit()
        {
            try
            {
                return(((XmlElement)m_xmlObj).GetElementsByTagName(TAG_UNIT).Item(0).InnerText);
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return("");
            }
        }

        /// <summary>
        /// Same first-match descendant lookup as GetName, for Description, with an empty string
        /// when none is found.
        /// </summary>
        public string GetDescription()
        {
            try
            {
                return(((XmlElement)m_xmlObj).GetElementsByTagName(TAG_DESCRIPTION).Item(0).InnerText);
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return("");
            }
        }

        /// <summary>
        /// Same first-match descendant lookup as GetName, for Base, with an empty string when none
        /// is found.
        /// </summary>
        public string GetBase()
        {
            try
            {
                return(((XmlElement)m_xmlObj).GetElementsByTagName(TAG_BASE).Item(0).InnerText);
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return("");
            }
        }

        /// <summary>
        /// Counts ExtantLME elements at any depth, so extants of sub-columns are included;
        /// GetExtant uses the same list, which makes indexes 0 to ExtantCount()-1 valid.
        /// </summary>
        public int ExtantCount()
        {
            try
            {
                return(((XmlElement)m_xmlObj).GetElementsByTagName(TAG_EXTANT).Count);
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(0);
            }
        }

        /// <summary>
        /// Returns a wrapper for the nIdx-th ExtantLME in document order over the whole subtree.
        /// The wrapper is built with this column's document and node, then pointed at the found
        /// element; an index out of range leaves it without an element and null is returned.
        /// </summary>
        public Extant GetExtant(int nIdx)
        {
            try
            {
                Extant extant = new Extant(m_xmlDoc,m_xmlObj);
                extant.ExtantXmlElement = ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_EXTANT).Item(nIdx);
                if(extant.ExtantXmlElement==null) return(null);
                return(extant);
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(null);
            }
        }

        /// <summary>
        /// Returns the first Factors element in the subtree wrapped as Factors, or null when there
        /// is none.
        /// </summary>
        public Factors GetFactors()
        {
            try
            {
                Factors factors = new Factors(m_xmlDoc,m_xmlObj);
                factors.FactorsXmlElement = ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_FACTORS).Item(0);
                if(factors.FactorsXmlElement==null) return(null);
                return(factors);
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(null);
            }
        }

        /// <summary>
        /// Reads the first Price in the subtree with the same dot-to-culture swap as
        /// GetColumnVersion; no Price gives 0, and so does text that cannot be parsed.
        /// </summary>
        public double GetPrice()
        {
            try
            {
                XmlNodeList nodes = ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_PRICE);
                if(nodes.Count > 0)
                    return(Convert.ToDouble(nodes.Item(0).InnerText.Replace(".",System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)));
                return(0);
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(0);
            }
        }

        /// <summary>
        /// A missing Multiplicity counts as 1, while a parse failure gives 0 and records the
        /// message.
        /// </summary>
        public double GetMultiplicity()
        {
            try
            {
                XmlNodeList nodes = ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_MULTIPLICITY);
                if(nodes.Count > 0)
                    return(Convert.ToDouble(nodes.Item(0).InnerText.Replace(".",System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)));
                return(1);
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(0);
            }
        }


        /// <summary>
        /// Returns the Currency attribute of the first Price in the subtree, or an empty string
        /// when there is no Price or the attribute is absent.
        /// </summary>
        public string GetPriceCurrency()
        {
            try
            {
                if(((XmlElement)m_xmlObj).GetElementsByTagName(TAG_PRICE).Count > 0)
                {
                    XmlNode price = ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_PRICE).Item(0);
                    if(price != null)
                    {
                        XmlNode nodCurrency = price.Attributes.GetNamedItem(ATT_CURRENCY);
                        if(nodCurrency != null) return(nodCurrency.InnerText);
                    }
                }
                return(String.Empty);
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return("");
            }
        }

        /// <summary>
        /// Wraps the first QuantitySurvey in the subtree, or returns null when there is none.
        /// </summary>
        public QuantitySurvey GetQuantitySurvey()
        {
            try
            {
                QuantitySurvey qs = new QuantitySurvey(m_xmlDoc,m_xmlObj);
                qs.QuantitySurveyXmlElement = ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_QUANTITYSURVEY).Item(0);
                if(qs.QuantitySurveyXmlElement==null) return(null);
                return(qs);
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(null);
            }
        }

        /// <summary>
        /// Counts only direct Surcharge children, 0-based: the counter starts at -1 so the first
        /// match becomes 0. For example, with children [Price, Surcharge, Surcharge], nIdx 1
        /// returns the second Surcharge. An index with no match, or a Create that fails, gives
        /// null.
        /// </summary>
        public Surcharge GetSurcharge(int nIdx)
        {
            try
            {
                int nSurcharge = -1;
                Surcharge surc = new Surcharge(m_xmlDoc, m_xmlObj);
                foreach(XmlNode node in m_xmlObj.ChildNodes)
                {
                    if(node.Name == TAG_SURCHARGE)
                    {
                        nSurcharge++;
                        if(nSurcharge == nIdx)
                        {
                            if(surc.Create(node)) return surc;
                            else return null;
                        }
                    }
                }
                return(null);
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(null);
            }
        }

        /// <summary>
        /// Overrides the base version; returns the first direct Summary child, leaving summaries of
        /// sub-columns out, or null when this column has none.
        /// </summary>
        public override Summary GetSummary()
        {
            try
            {
                Summary summ = new Summary(m_xmlDoc,m_xmlObj);
                foreach(XmlNode node in m_xmlObj.ChildNodes)
                {
                    if(node.Name == TAG_SUMMARY)
                    {
                        summ.SummaryXmlElement = node;
                        return(summ);
                    }
                }
                return(null);
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(null);
            }
        }

        /// <summary>
        /// Picks the nIdx-th direct Feature child, 0-based, and sets its locator from this column's
        /// locator with the same index and the Feature tag.
        /// </summary>
        public Feature GetFeature(int nIdx)
        {
            try
            {
                int nFeature = -1;
                Feature feat = new Feature(m_xmlDoc, m_xmlObj);
                foreach(XmlNode node in m_xmlObj.ChildNodes)
                {
                    if(node.Name == TAG_FEATURE)
                    {
                        nFeature++;
                        if(nFeature == nIdx)
                        {
                            feat.FeatureXmlElement = (XmlElement) node;

                            feat.SetLocator(this.Locator, nIdx, TAG_FEATURE);
                            return feat;
                        }
                    }
                }
                return(null);
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(null);
            }
        }

        /// <summary>
        /// The count of the matching Feature is 1-based, so one less is passed to SetLocator, as
        /// GetFeature(int) passes the 0-based nIdx.
        /// </summary>
        public Feature GetFeature(string strNazwa)
        {
            try
            {
                int nFeature = 0;
                Feature feat = new Feature(m_xmlDoc, m_xmlObj);
                foreach(XmlNode node in m_xmlObj.ChildNodes)
                {
                    if(node.Name == TAG_FEATURE)
                    {
                        nFeature++;
                        // A Feature without a Name attribute makes this comparison throw, and the
                        // search ends with null.
                        if (node.Attributes.GetNamedItem(ATT_NAME).InnerText == strNazwa)
                        {
                            feat.FeatureXmlElement = (XmlElement) node;
                            feat.SetLocator(this.Locator, nFeature - 1, TAG_FEATURE);
                            return feat;
                        }
                    }
                }
                return(null);
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(null);
            }
        }

        /// <summary>
        /// Returns the nIdx-th direct sub-column, 0-based, wrapped as a Column whose locator
        /// extends this one. The two-argument constructor first creates a new element, which the
        /// setter then replaces with the found node.
        /// </summary>
        public Column GetInnerColumn(int nIdx)
        {
            try
            {
                int nCol = -1;
                Column col = new Column(m_xmlDoc,m_xmlObj);
                foreach(XmlNode node in m_xmlObj.ChildNodes)
                {
                    if(node.Name == TAG_COLUMN)
                    {
                        nCol++;
                        if(nCol == nIdx)
                        {
                            col.ColumnXmlElement = (XmlElement) node;
                            col.SetLocator(this.Locator,nIdx,TAG_COLUMN);
                            return(col);
                        }
                    }
                }
                return(null);
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(null);
            }
        }

        /// <summary>
        /// Counts resource:CYSATORResource elements at any depth, including ones inside sub-columns.
        /// </summary>
        public int CYSATORResourceCount()
        {
            try
            {
                XmlNodeList nodes = ((XmlElement)m_xmlObj).GetElementsByTagName(NS_RES_PREFIX+":"+TAG_ATHRESOURCE);
                if(nodes.Count == 0) return(0);
                return(nodes.Count);
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(0);
            }
        }

        /// <summary>
        /// When this column holds no resource:CYSATORResource of its own, the search walks up the
        /// ancestors to the first node in the overheads catalogue namespace and takes that node's
        /// first resource:CYSATORResource. In that case nIdx is ignored for the lookup and used only
        /// for the locator.
        /// </summary>
        public CYSATORResource GetCYSATORResource(int nIdx)
        {
            try
            {
                CYSATORResource cysatorRes = new CYSATORResource();
                XmlNodeList nodes = ((XmlElement)m_xmlObj).GetElementsByTagName(NS_RES_PREFIX+":"+TAG_ATHRESOURCE);
                if(nodes.Count == 0)
                {
                    XmlNode node = m_xmlObj.ParentNode;
                    // Climbs from the parent until a node in the overheads catalogue namespace
                    // turns up. If none does, the walk reaches the document, whose ParentNode is
                    // null, and the next check throws, so null is returned.
                    while(node.NamespaceURI != NS_OVCATALOGUEBASE)
                        node = node.ParentNode;
                    // The fallback takes the first container anywhere below that ancestor, in
                    // document order.
                    cysatorRes.Create(((XmlElement)node).GetElementsByTagName(NS_RES_PREFIX+":"+TAG_ATHRESOURCE).Item(0));
                }
                else
                    cysatorRes.Create(nodes.Item(nIdx));
                // The wrapper is checked for an element before use, since the node handed to
                // Create may be null when nIdx is out of range or the fallback node holds no
                // container.
                if(cysatorRes.CYSATORResourceXmlElement == null) return(null);
                cysatorRes.SetLocator(this.Locator,nIdx,NS_RES_PREFIX+":"+TAG_ATHRESOURCE);
                return(cysatorRes);
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(null);
            }
        }

        /// <summary>
        /// The index runs across all Resource elements in every resource:CYSATORResource, in document
        /// order. For example, with two CYSATORResource nodes holding 2 and 3 resources, nIdx 3 is the
        /// second Resource of the second node.
        /// </summary>
        public Resource GetResource(int nIdx)
        {
            try
            {
                Resource res = new Resource(m_xmlDoc);
                XmlNodeList allnodes = ((XmlElement)m_xmlObj).GetElementsByTagName(NS_RES_PREFIX+":"+TAG_ATHRESOURCE);

                string strTmpLocator="";
                // nCount starts at -1 so the first Resource found has index 0, while i counts
                // containers from 1 for the XPath-style locator.
                int nCount = -1;
                int i = 0;
                int j = 0;
                // Containers come in document order across the whole subtree, and all Resource
                // elements of one container are walked before moving on to the next.
                foreach(XmlElement allnode in allnodes)
                {
                    j=0;
                    i++;
                    XmlNodeList nodes = ((XmlElement)allnode).GetElementsByTagName(TAG_RESOURCE);
                    foreach(XmlNode node in nodes)
                    {
                        nCount++;
                        j++;
                        if(nCount == nIdx) 
                        {
                            res.ResourceXmlElement = node;

                            // The locator uses i, the 1-based position of the CYSATORResource that
                            // holds the match, in XPath style. For example, "[2]" is the second
                            // CYSATORResource. The resource's own position passed on is the global
                            // nCount, not its position inside that CYSATORResource.
                            strTmpLocator=this.Locator + "/" + NS_RES_PREFIX + ":" + TAG_ATHRESOURCE + "[" + i.ToString()+ "]";
                            res.SetLocator(strTmpLocator,nCount,TAG_RESOURCE);
                            return(res);
                        }
                    }
                }
                return(null);
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(null);
            }
        }

        /// <summary>
        /// Counts only Resource elements in direct resource:CYSATORResource children, while GetResource
        /// indexes across all descendants. The two can disagree once sub-columns carry resources.
        /// </summary>
        public int GetResourceCount()
        {
            try
            {
                int count = 0;
                foreach(XmlNode node in m_xmlObj.ChildNodes)
                {
                    if(node.Name == NS_RES_PREFIX+":"+TAG_ATHRESOURCE)
                    {
                        foreach(XmlNode child in node.ChildNodes)
                            if(child.Name == TAG_RESOURCE)
                                count++;
                    }
                }
                return(count);
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(0);
            }
        }

        /// <summary>
        /// Runs an XPath query from this column, or from the whole document when no node is bound,
        /// through the inherited GetNodeByXPath. Unlike the other members it has no try block, so
        /// exceptions raised by the query reach the caller.
        /// </summary>
        public XmlNode GetNode(string strXPath)
        {
            // NodeFindData is used without new, which C# allows only for a struct whose every
            // field is assigned before use, so the three assignments below set all of its fields.
            NodeFindData nfd;
            if(m_xmlObj == null)
                nfd.node = m_xmlDoc;
            else
                nfd.node = m_xmlObj;

            // The prefix ovColumn and the column namespace URI are passed in matching one-element
            // arrays.
            nfd.strPrefixes = new string[]{"ovColumn"};
            nfd.strNamespaces = new string[]{"urn:CYSATOR3overheadsColumnBASE"};
            return(this.GetNodeByXPath(nfd,strXPath));
        }


        /// <summary>
        /// When the column is the only child of its parent container, the container itself is
        /// removed from the grandparent, so no empty container is left; otherwise removal is left
        /// to the base implementation. Whitespace or comment nodes count as siblings in this test.
        /// </summary>
        public override bool Remove()
        {
            try
            {
                if(m_xmlObj.NextSibling == null && m_xmlObj.PreviousSibling == null)
                {
                    // Removes the whole container with the column inside it; with no grandparent
                    // the call throws and false is returned.
                    m_xmlObj.ParentNode.ParentNode.RemoveChild(m_xmlObj.ParentNode);
                    return(true);
                }
                return(base.Remove());
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(false);
            }
        }

        /// <summary>
        /// Removes every direct Surcharge child and returns true unless an exception occurs;
        /// surcharges inside sub-columns are untouched.
        /// </summary>
        public bool RemoveAllSurcharges()
        {
            try
            {
                bool bRemoved = false;
                // Removing a node while enumerating ChildNodes can end the pass early, because the
                // enumerator follows the removed node's next-sibling link. The outer loop
                // therefore repeats until a full pass removes nothing. For example, with
                // [Surcharge, Surcharge, Summary] the first pass may stop after one removal and
                // the second pass takes the other.
                while(!bRemoved)
                {
                    bRemoved = true;
                    foreach(XmlNode node in m_xmlObj.ChildNodes)
                    {
                        if(node.Name == TAG_SURCHARGE)
                        {
                            m_xmlObj.RemoveChild(node);
                            bRemoved = false;
                        }
                    }
                }
                return(true);
            }
            catch(Exception xcp)
            {
                m_strLastError = xcp.Message;
                return(false);
            }
        }
    }
}
