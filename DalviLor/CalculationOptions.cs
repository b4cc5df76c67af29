/*
 * Wraps one CalculationOptions element and reads and writes three boolean child elements,
 * CalculationCostPerUnit, ReconPurchaseCostToPrice and LabourSum, each stored as the text "true"
 * or "false". One of the constructors or Create overloads must run first so that m_xmlDoc and
 * m_xmlObj are set, because every Put and Get works on them. The Put methods keep the children in
 * that fixed order: they update an existing child in place, or insert a new one after the last
 * earlier sibling they find. Every failure is caught, recorded in m_strLastError through the base
 * class, and reported as a false return.
 */
using System;
using System.Xml;


namespace DalviLor
{
    //***CalculationOptions class for Compensable Estimating Schedules only***//

    public class CalculationOptions : TalnoRo
    {
        /// <summary>
        /// Setting this swaps the node that the Put and Get methods act on but leaves m_xmlDoc
        /// unchanged, so a node from a different document makes the Put methods' inserts throw and
        /// return false.
        /// </summary>
        public XmlNode CalculationOptionsXmlElement
        {
            get
            {
                return m_xmlObj;
            }

            set
            {
                m_xmlObj=value;
            }
        }


        //tag names
		private const string TAG_CALCULATIONOPTIONS = "CalculationOptions";
		/// <summary>
		/// These three tag names, in this order, are the child order that the Put methods keep
		/// inside the element.
		/// </summary>
		private const string TAG_CALCULATIONCOSTPERUNIT = "CalculationCostPerUnit";
		private const string TAG_RECONPURCHASECOSTTOPRICE = "ReconPurchaseCostToPrice";

		private const string TAG_LABOURSUM = "LabourSum";

        /// <summary>
        /// The base constructor first builds its own document; that document is then replaced by
        /// parentDoc. The new element is not attached anywhere, so the caller must insert
        /// CalculationOptionsXmlElement into the tree itself.
        /// </summary>
        public CalculationOptions(XmlDocument parentDoc)
        {
            m_xmlDoc = parentDoc;
            m_xmlObj = m_xmlDoc.CreateElement(TAG_CALCULATIONOPTIONS);
        }

        /// <summary>
        /// Leaves m_xmlObj null, so Create or Create(XmlNode) must run before any Put or Get; until
        /// then those calls throw internally and return false.
        /// </summary>
        public CalculationOptions()
        {
        }

        /// <summary>
        /// Same effect as the document-taking constructor, but reports failure through the return
        /// value and LastError instead of throwing.
        /// </summary>
        public bool Create(XmlDocument parentDoc)
        {
            try
            {
                m_xmlDoc = parentDoc;
                m_xmlObj = m_xmlDoc.CreateElement(TAG_CALCULATIONOPTIONS);
                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Unlike the base Create, this keeps the current document and only makes a new, unattached
        /// CalculationOptions element in it.
        /// </summary>
        public override bool Create()
        {
            try
            {
                m_xmlObj = m_xmlDoc.CreateElement(TAG_CALCULATIONOPTIONS);
                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Wraps an existing element, for example one found while reading a loaded file, and adopts
        /// its owner document so that new children are created in the same document.
        /// </summary>
        public bool Create(XmlNode calculationOptionsNode)
        {
            try
            {
                if (calculationOptionsNode == null)
                    return false;
                m_xmlDoc = calculationOptionsNode.OwnerDocument;
                m_xmlObj = calculationOptionsNode;
                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Only direct children are scanned. When a CalculationOptionsCostPerUnit-named child
        /// exists, its text is overwritten and the prepared element is discarded.
        /// </summary>
        public bool PutCalculationCostPerUnit(bool bCPU)
        {
		    try
		    {
			    XmlElement xmlCreated = m_xmlDoc.CreateElement(TAG_CALCULATIONCOSTPERUNIT);
			    xmlCreated.InnerText = (bCPU ? "true" : "false" );
			    if (m_xmlObj.ChildNodes.Count > 0)
			    {
				    XmlNode AddAfterNode = null;
				    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
				    {
					    String strElementName = m_xmlObj.ChildNodes.Item(i).Name;
					    if (strElementName != null)
						    if(strElementName == TAG_CALCULATIONCOSTPERUNIT )
						    {
							    m_xmlObj.ChildNodes.Item(i).InnerText = ( bCPU ? "true" : "false" );
							    return true;
						    }
				    }
				    // No tag comes before CalculationCostPerUnit in the order, so AddAfterNode
				    // stays null here and a new element always goes in front of the first existing
				    // child.
				    if( AddAfterNode != null )
					    m_xmlObj.InsertAfter(xmlCreated, AddAfterNode);
				    else
					    m_xmlObj.InsertBefore(xmlCreated, m_xmlObj.ChildNodes.Item(0));
			    }
			    else
			    {
				    m_xmlObj.AppendChild(xmlCreated);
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
        /// An existing CalculationCostPerUnit child becomes the anchor. For example, children
        /// [CalculationCostPerUnit, LabourSum] become [CalculationCostPerUnit,
        /// ReconPurchaseCostToPrice, LabourSum], and children [LabourSum] become
        /// [ReconPurchaseCostToPrice, LabourSum].
        /// </summary>
        public bool PutReconPurchaseCostToPrice(bool bRPCTP)
        {
		    try
		    {
			    XmlElement xmlCreated = m_xmlDoc.CreateElement(TAG_RECONPURCHASECOSTTOPRICE);
			    xmlCreated.InnerText = (bRPCTP ? "true": "false");
			    if (m_xmlObj.ChildNodes.Count > 0)
			    {
				    XmlNode AddAfterNode = null;
				    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
				    {
					    String strElementName = m_xmlObj.ChildNodes.Item(i).Name;
					    if (strElementName != null)
						    switch( strElementName )
						    {
                                case TAG_CALCULATIONCOSTPERUNIT:
							    AddAfterNode = m_xmlObj.ChildNodes.Item(i);
							    break;
						    case TAG_RECONPURCHASECOSTTOPRICE:
							    m_xmlObj.ChildNodes.Item(i).InnerText = bRPCTP ? "true" : "false";
							    return true;
						    }
				    }
				    if( AddAfterNode != null )
					    m_xmlObj.InsertAfter(xmlCreated, AddAfterNode);
				    else
					    m_xmlObj.InsertBefore(xmlCreated, m_xmlObj.ChildNodes.Item(0));
			    }
			    else
			    {
				    m_xmlObj.AppendChild(xmlCreated);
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
        /// The anchor is the last CalculationCostPerUnit or ReconPurchaseCostToPrice child met in
        /// the scan. With both present, the new LabourSum lands after whichever of the two comes
        /// later; with neither present, it goes first.
        /// </summary>
        public bool PutLabourSum(bool bLS)
        {
		    try
		    {
			    XmlElement xmlCreated = m_xmlDoc.CreateElement(TAG_LABOURSUM);
			    xmlCreated.InnerText = bLS ? "true" : "false";
			    if (m_xmlObj.ChildNodes.Count > 0)
			    {
				    XmlNode AddAfterNode = null;
				    for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
				    {
					    String strElementName = m_xmlObj.ChildNodes.Item(i).Name;
					    if (strElementName != null)
						    switch( strElementName )
						    {
						    case TAG_CALCULATIONCOSTPERUNIT:
						    case TAG_RECONPURCHASECOSTTOPRICE:
							    AddAfterNode = m_xmlObj.ChildNodes.Item(i);
							    break;
						    case TAG_LABOURSUM:
							    m_xmlObj.ChildNodes.Item(i).InnerText = bLS ? "true" : "false";
							    return true;
						    }
				    }
				    if( AddAfterNode != null )
					    m_xmlObj.InsertAfter(xmlCreated, AddAfterNode);
				    else
					    m_xmlObj.InsertBefore(xmlCreated, m_xmlObj.ChildNodes.Item(0));
			    }
			    else
			    {
				    m_xmlObj.AppendChild(xmlCreated);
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
        /// GetElementsByTagName searches all descendants and uses the first match in document
        /// order. The comparison is case-sensitive, so any text other than exactly "true" reads as
        /// false. A missing element throws on InnerText and also yields false, which can be told
        /// apart only through LastError.
        /// </summary>
        public bool GetCalculationCostPerUnit()
        {
            try
            {
                return ($"{(((XmlElement)(m_xmlObj))).GetElementsByTagName(TAG_CALCULATIONCOSTPERUNIT).Item(0).InnerText}" == "true" ? true : false);
            }
            catch(Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        public bool GetReconPurchaseCostToPrice()
        {
            try
            {
                return ($"{(((XmlElement)(m_xmlObj))).GetElementsByTagName(TAG_RECONPURCHASECOSTTOPRICE).Item(0).InnerText}" == "true" ? true : false);
            }
            catch(Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        public bool GetLabourSum()
        {
            try
            {
                return ($"{(((XmlElement)(m_xmlObj))).GetElementsByTagName(TAG_LABOURSUM).Item(0).InnerText}" == "true" ? true : false);
            }
            catch(Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }
    }
}
