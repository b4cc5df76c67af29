using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace DalviLor
{
	/// <summary>
	/// Class correpodning to XML element: &lt;Estimate&gt;.
	/// Root element of documents containing estimates.
	/// </summary>
	public class Estimate : TalnoRo
	{
		public XmlNode EstimateXmlElement
		{
			get	{ return m_xmlObj; }
			set	{ m_xmlObj = value; }
		}
		/// <summary>
		/// '&lt;Estimate&gt;' Tag constant
		/// </summary>
		protected const string TAG_ESTIMATE = "Estimate";
		/// <summary>
		/// '&lt;Title&gt;' Tag constant
		/// </summary>
		protected const string TAG_TITLE = "Title";
		/// <summary>
		/// '&lt;Section&gt;' Tag constant
		/// </summary>
		protected const string TAG_SECTION = "Section";
		/// <summary>
		/// '&lt;Summary&gt;' Tag constant
		/// </summary>
		protected const string TAG_SUMMARY = "Summary";
		/// <summary>
		/// '&lt;Feature&gt;' Tag constant
		/// </summary>
		protected const string TAG_FEATURE = "Feature";

		/// <summary>
		/// Prefix of namespace containing CYSATOROverheadsColumn complex type
		/// </summary>
		protected const string NS_COL_PREFIX = "ovColumn";
		/// <summary>
		/// '&lt;CYSATOROverheadsColumn&gt;' Tag constant
		/// </summary>
		protected const string TAG_ATHCOLUMN = "CYSATOROverheadsColumn";
		/// <summary>
		/// '&lt;Column&gt;' Tag constant
		/// </summary>
		protected new const string TAG_COLUMN = "Column";
		/// <summary>
		/// Name attribute constant for Feature tag
		/// </summary>
		protected const string ATT_NAME = "Name";
		/// <summary>
		/// '&lt;Surcharge&gt;' Tag constant
		/// </summary>
		protected const string TAG_SURCHARGE = "Surcharge";
		/// <summary>
		/// '&lt;CalculationOptions&gt;' Tag constant
		/// </summary>
		protected const string TAG_CALCULATIONOPTIONS = "CalculationOptions";
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="parentDoc"> The XML document, which will be the parent of the created object</param>
		public Estimate(XmlDocument parentDoc) { m_xmlDoc = parentDoc; }
		/// <summary>
		/// Constructor
		/// </summary>
		public Estimate() { }
		/// <summary>
		/// A method creates empty Estimate element.
		/// </summary>
		/// <returns> true if succeded, false if not</returns>
		public override bool Create()
		{
			try
			{
				m_xmlObj = m_xmlDoc.CreateElement(TAG_ESTIMATE);
				return true;
			}
			catch (Exception ex)
			{
				m_strLastError = ex.Message;
				return false;
			}
		}
		/// <summary>
		/// A method creates object based on existing XML element.
		/// </summary>
		/// <param name="estimateNode">XML element corresponding to Estimate element  </param>
		/// <returns> true if succeded, false if not</returns>
		public bool Create(XmlNode estimateNode)
		{
			try
			{
				if (estimateNode == null) { return false; }
				m_xmlDoc = estimateNode.OwnerDocument;
				m_xmlObj = estimateNode;
				return true;
			}
			catch (Exception ex)
			{
				m_strLastError = ex.Message;
				return false;
			}
		}
		/// <summary>
		/// A method for storing Title of estimation in Estimate element. If Title element exists, overwrite existing.
		/// </summary>
		/// <param name="strName">Title of estimation to be stored</param>
		/// <returns> true if succeded, false if not</returns>
		public bool PutTitle(string strName)
		{
			try
			{
				XmlElement title = m_xmlDoc.CreateElement(TAG_TITLE);
				title.InnerText = strName;
				// The new Title is inserted first, ahead of all other children. An existing Title
				// only gets its text replaced, which keeps its position and any attributes.
				if (m_xmlObj.ChildNodes.Count > 0)
				{
					for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
					{
						if (m_xmlObj.ChildNodes.Item(i).Name == TAG_TITLE)
						{
							m_xmlObj.ChildNodes.Item(i).InnerText = strName;
							return true;
						}
					}
					m_xmlObj.InsertBefore(title, m_xmlObj.ChildNodes.Item(0));
				}
				else m_xmlObj.AppendChild(title);
				return true;
			}
			catch (Exception ex)
			{
				m_strLastError = ex.Message;
				return false;
			}
		}
		/// <summary>
		/// A method for storing Column element in Estimate element, with regard of namespace.
		/// </summary>
		/// <param name="column">Column row, which will be stored</param>
		/// <returns> true if succeded, false if not</returns>
		public bool PutColumnNS(Column column)
		{
			try
			{
				CYSATOROverheadsColumn aoc = new CYSATOROverheadsColumn();
				aoc.Create(m_xmlDoc);
				aoc.PutColumn(column);
				XmlElement columnNode = (XmlElement)aoc.CYSATORColumnParentNode;
				if (m_xmlObj.ChildNodes.Count > 0)
				{
					XmlNode nLast = null;
					for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
					{
						switch (m_xmlObj.ChildNodes.Item(i).Name)
						{
							case TAG_TITLE:
							case TAG_SECTION:
							// Existing column groups count as anchors too, so each new group is
							// placed after the last group rather than before it.
							case "ovColumn:CYSATOROverheadsColumn":
								nLast = m_xmlObj.ChildNodes.Item(i);
								break;
							default: break;
						}
					}
					if (nLast != null) m_xmlObj.InsertAfter(columnNode, nLast);
					else m_xmlObj.InsertBefore(columnNode, m_xmlObj.ChildNodes.Item(0));
				}
				else m_xmlObj.AppendChild(columnNode);
				return true;
			}
			catch (Exception ex)
			{
				m_strLastError = ex.Message;
				return false;
			}
		}
		/// <summary>
		/// A method for storing Column row in Estimate element, when the namespace and complex tyoe are already defined.
		/// </summary>
		/// <param name="column">Column row, which will be stored</param>
		/// <returns> true if succeded, false if not</returns>
        public bool PutColumn(Column column)
		{
			try
			{
				// The new column goes into the last group of this estimate, so the usual ordering
				// rules are not used in this case.
				XmlNodeList nl = m_xmlObj.SelectNodes("*[name()='ovColumn:CYSATOROverheadsColumn']");
				if (nl.Count > 0) // if CYSATOROverheadColumn already exists, append column to it
				{
					nl.Item(nl.Count - 1).AppendChild(column.ColumnXmlElement);
					return true;
				}
				CYSATOROverheadsColumn aoc = new CYSATOROverheadsColumn();
				aoc.Create(m_xmlDoc);
				aoc.PutColumn(column);
				XmlElement columnNode = (XmlElement)aoc.CYSATORColumnParentNode;
				// find last Title or Section tag, and insert right after it
				// otherwise insert as the first node
				if (m_xmlObj.ChildNodes.Count > 0)
				{
					XmlNode nLast = null;
					for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
					{
						string s = m_xmlObj.ChildNodes.Item(i).Name;
						switch (s)
						{
							case TAG_TITLE:
							case TAG_SECTION:
								nLast = m_xmlObj.ChildNodes.Item(i);
								break;
							default: break;
						}
					}
					if (nLast != null) m_xmlObj.InsertAfter(columnNode, nLast);
					else m_xmlObj.InsertBefore(columnNode, m_xmlObj.ChildNodes.Item(0));
				}
				else m_xmlObj.AppendChild(columnNode);
				return true;
			}
			catch (Exception ex)
			{
				m_strLastError = ex.Message;
				return false;
			}
		}
		/// <summary>
		/// A method for storing Section element in Estimate element.
		/// </summary>
		/// <param name="sect">Section row, which will be stored</param>
		/// <returns> true if succeded, false if not</returns>
        public bool PutSection(Section sect)
		{
			try
			{
				XmlElement sectionNode = (XmlElement)sect.SectionXmlElement;
				// find last Title or Section or Column tag, and insert right after it
				// otherwise insert as the first node
				if (m_xmlObj.ChildNodes.Count > 0)
				{
					XmlNode nLast = null;
					for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
					{
						string s = m_xmlObj.ChildNodes.Item(i).Name;
						switch (s)
						{
							case TAG_TITLE:
							case TAG_SECTION:
							case "ovColumn:CYSATOROverheadsColumn":
								nLast = m_xmlObj.ChildNodes.Item(i);
								break;
							default: break;
						}
					}
					if (nLast != null) m_xmlObj.InsertAfter(sectionNode, nLast);
					else m_xmlObj.InsertBefore(sectionNode, m_xmlObj.ChildNodes.Item(0));
				}
				else m_xmlObj.AppendChild(sectionNode);
				return true;
			}
			catch (Exception ex)
			{
				m_strLastError = ex.Message;
				return false;
			}
		}
		/// <summary>
		/// A method for storing Surcharge element in Estimate element.
		/// </summary>
		/// <param name="surcharge">Surcharge row, which will be stored</param>
		/// <returns> true if succeded, false if not</returns>
        public bool PutSurcharge(Surcharge surcharge)
		{
			try
			{
				XmlElement surchargeNode = (XmlElement)surcharge.SurchargeXmlElement;
				// find last Title or Section or Column or Surcharge tag, and insert right after it
				// otherwise insert as the first node
				if (m_xmlObj.ChildNodes.Count > 0)
				{
					XmlNode nLast = null;
					for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
					{
						string s = m_xmlObj.ChildNodes.Item(i).Name;
						switch (s)
						{
							case TAG_TITLE:
							case TAG_SECTION:
							case "ovColumn:CYSATOROverheadsColumn":
							case TAG_SURCHARGE:
								nLast = m_xmlObj.ChildNodes.Item(i);
								break;
							default: break;
						}
					}
					if (nLast != null) m_xmlObj.InsertAfter(surchargeNode, nLast);
					else m_xmlObj.InsertBefore(surchargeNode, m_xmlObj.ChildNodes.Item(0));
				}
				else m_xmlObj.AppendChild(surchargeNode);
				return true;
			}
			catch (Exception ex)
			{
				m_strLastError = ex.Message;
				return false;
			}
		}
		/// <summary>
		/// Overridden base class method for storing Summary element in Estimate element.
		/// </summary>
		/// <param name="sum">Summary row, which will be stored</param>
		/// <returns> true if succeded, false if not</returns>
		public override bool PutSummary(Summary sum)
		{
			try
			{
				XmlElement summaryNode = (XmlElement)sum.SummaryXmlElement;
				// find last Title or Section or Column or Surcharge tag, and insert right after it
				// an existing Summary is overwritten, otherwise insert as the first node
				if (m_xmlObj.ChildNodes.Count > 0)
				{
					XmlNode nLast = null;
					for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
					{
						string s = m_xmlObj.ChildNodes.Item(i).Name;
						switch (s)
						{
							case TAG_TITLE:
							case TAG_SECTION:
							case "ovColumn:CYSATOROverheadsColumn":
							case TAG_SURCHARGE:
								nLast = m_xmlObj.ChildNodes.Item(i);
								break;
							// The first Summary found has its content replaced, and the new
							// element itself is never attached. The element's attributes are not
							// copied over.
							case TAG_SUMMARY:
								m_xmlObj.ChildNodes.Item(i).InnerXml = summaryNode.InnerXml;
								return true;
							default: break;
						}
					}
					if (nLast != null) m_xmlObj.InsertAfter(summaryNode, nLast);
					else m_xmlObj.InsertBefore(summaryNode, m_xmlObj.ChildNodes.Item(0));
				}
				else m_xmlObj.AppendChild(summaryNode);
				return true;
			}
			catch (Exception ex)
			{
				m_strLastError = ex.Message;
				return false;
			}
		}
		/// <summary>
		/// A method for storing CalculationOptions element in Estimate element.
		/// </summary>
		/// <param name="calc">CalculationOptions row, which will be stored</param>
		/// <returns> true if succeded, false if not</returns>
		public bool PutCalculationOptions(CalculationOptions calc)
		{
			try
			{
				XmlElement calcNode = (XmlElement)calc.CalculationOptionsXmlElement;
				// find last Title or Section or Column or Surcharge or Summary tag, and insert right after it
				// an existing CalculationOptions is overwritten, otherwise insert as the first node
				if (m_xmlObj.ChildNodes.Count > 0)
				{
					XmlNode nLast = null;
					for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
					{
						string s = m_xmlObj.ChildNodes.Item(i).Name;
						switch (s)
						{
							case TAG_TITLE:
							case TAG_SECTION:
							case "ovColumn:CYSATOROverheadsColumn":
							case TAG_SURCHARGE:
							case TAG_SUMMARY:
								nLast = m_xmlObj.ChildNodes.Item(i);
								break;
							// An existing CalculationOptions keeps its node, and only its inner
							// XML is replaced by the content of the new one.
							case TAG_CALCULATIONOPTIONS:
								m_xmlObj.ChildNodes.Item(i).InnerXml = calcNode.InnerXml;
								return true;
							default: break;
						}
					}
					if (nLast != null) m_xmlObj.InsertAfter(calcNode, nLast);
					else m_xmlObj.InsertBefore(calcNode, m_xmlObj.ChildNodes.Item(0));
				}
				else m_xmlObj.AppendChild(calcNode);
				return true;
			}
			catch (Exception ex)
			{
				m_strLastError = ex.Message;
				return false;
			}
		}
		/// <summary>
		/// A method for storing Feature element in Estimate element.
		/// </summary>
		/// <param name="feature">Feature row, which will be stored</param>
		/// <param name="bOverwrite">If true and Feature with name of the given one already exists, overwrites it with the required one.</param>
		/// <returns> true if succeded, false if not</returns>
		public bool PutFeature(Feature feature, bool bOverwrite)
		{
			try
			{
				XmlElement featureNode = (XmlElement)feature.FeatureXmlElement;
				// find last Feature tag, or else last Title or Section or Column or Surcharge or Summary or CalculationOptions tag, and insert right after it
				// otherwise insert as the first node
				if (m_xmlObj.ChildNodes.Count > 0)
				{
					// A Feature goes after the last Feature if there is one. Otherwise it goes
					// after the last Title, Section, column group, Surcharge, Summary or
					// CalculationOptions, and failing that it goes first.
					XmlNode nLastIncorrect = null;
					XmlNode nLast = null;
					for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
					{
						string s = m_xmlObj.ChildNodes.Item(i).Name;
						switch (s)
						{
							case TAG_TITLE:
							case TAG_SECTION:
							case "ovColumn:CYSATOROverheadsColumn":
							case TAG_SURCHARGE:
							case TAG_SUMMARY:
							case TAG_CALCULATIONOPTIONS:
								nLastIncorrect = m_xmlObj.ChildNodes.Item(i);
								break;
							case TAG_FEATURE:
								nLast = m_xmlObj.ChildNodes.Item(i);
								break;
							default: break;
						}
					}
					if (nLast != null)
					{
						if (bOverwrite)
						{
							// A Feature without a Name attribute throws here, which makes the
							// whole call return false.
							XmlNodeList nl = m_xmlObj.SelectNodes(TAG_FEATURE);
							foreach (XmlNode nChild in nl)
							{
								if (nChild.Attributes.GetNamedItem(ATT_NAME).InnerText == feature.GetName())
								{
									nChild.InnerXml = feature.FeatureXmlElement.InnerXml;
									return true;
								}
							}
						}
						// This point is reached either when overwriting is off or when no Feature
						// has the same name, so a duplicate name is added after the last Feature.
						m_xmlObj.InsertAfter(featureNode, nLast);
					}
					else if (nLastIncorrect != null) m_xmlObj.InsertAfter(featureNode, nLastIncorrect);
					else m_xmlObj.InsertBefore(featureNode, m_xmlObj.ChildNodes.Item(0));
				}
				else m_xmlObj.AppendChild(featureNode);
				return true;
			}
			catch (Exception ex)
			{
				m_strLastError = ex.Message;
				return false;
			}
		}
		/// <summary>
		/// A method for inserting element to the estimate.
		/// Overloaded for any kind of allowed element.
		/// </summary>
		/// <param name="xmlObj">Element which will be inserted. Should extend TalnoRo</param>
		/// <param name="nIdx">Index of element before which the element will be inserted. NOTE: the indexing is continuous for all Sections and all Columns</param>
		/// <returns> true if succeded, false if not</returns>
		public bool InsertElement(TalnoRo xmlObj, int nIdx)
		{
			try
			{
				// The index counts Sections and the Columns inside every column group together in
				// document order. Sections=[A], group=[c0,c1] gives A=0, c0=1, c1=2. An index past
				// the end appends.
				int nCount = -1;
				string s;
				foreach (XmlNode xn in m_xmlObj.ChildNodes)
				{
					s = xn.Name;
					if (s == "ovColumn:CYSATOROverheadsColumn")
					{
						foreach (XmlNode xnCol in xn.ChildNodes)
						{
							s = xnCol.Name;
							if (s == TAG_COLUMN)
							{
								nCount++;
								if (nCount == nIdx)
								{
									// The switch compares the runtime class name with the tag
									// constants, so this only works while the Section and Column
									// class names match the tag names.
									s = xmlObj.GetType().Name;
									switch (s)
									{
										case TAG_SECTION: 
											// A column at the start of its group lets the section
											// go straight before the whole group. Otherwise the
											// group is split so the section can sit between the
											// two halves.
											if (xnCol.PreviousSibling == null) m_xmlObj.InsertBefore(((Section)xmlObj).SectionXmlElement, xn);
											else
											{
												// move this and the following columns to a new column group placed after the section
												CYSATOROverheadsColumn aocSplit = new CYSATOROverheadsColumn();
												aocSplit.Create(m_xmlDoc, m_xmlObj);
												// The next sibling is saved before the node is
												// removed, because RemoveChild clears NextSibling
												// and the loop would stop after the first column.
												XmlNode xnMove = xnCol;
												while (xnMove != null)
												{
													Column colMove = new Column(m_xmlDoc, aocSplit.CYSATORColumnParentNode);
													colMove.Create(xnMove);
													XmlNode xnNext = xnMove.NextSibling;
													xn.RemoveChild(xnMove);
													xnMove = xnNext;
													aocSplit.PutColumnNS(colMove);
												}
												// Both inserts use the old group as their anchor.
												// The new group goes in first and the section
												// second, so the final order is old group, section,
												// new group.
												m_xmlObj.InsertAfter(aocSplit.CYSATORColumnXmlElement, xn);
												m_xmlObj.InsertAfter(((Section)xmlObj).SectionXmlElement, xn);
											}
											break;
										case TAG_COLUMN: 
											xn.InsertBefore(((Column)xmlObj).ColumnXmlElement, xnCol);
											break;
										default:
											return false;
									}
									return true;
								}
							}
						}
					}
					else if (s == TAG_SECTION)
					{
						nCount++;
						if (nCount == nIdx)
						{
							s = xmlObj.GetType().Name;
							switch (s)
							{
								case TAG_SECTION: m_xmlObj.InsertBefore(((Section)xmlObj).SectionXmlElement, xn); break;
								case TAG_COLUMN: 
									// A column placed before a section joins the column group just
									// in front of it, if there is one, so two groups do not end up
									// next to each other.
									if (xn.PreviousSibling != null && xn.PreviousSibling.Name == "ovColumn:CYSATOROverheadsColumn")
									{
										xn.PreviousSibling.AppendChild(((Column)xmlObj).ColumnXmlElement);
										break;
									}
									else
									{
										CYSATOROverheadsColumn aoc2 = new CYSATOROverheadsColumn();
										aoc2.Create(m_xmlDoc, m_xmlObj);
										aoc2.PutColumnNS((Column)xmlObj);
										m_xmlObj.InsertBefore(aoc2.CYSATORColumnXmlElement, xn);
									}
									break;
								default:
									return false;
							}
							return true;
						}
					}
				}
				// The index was not reached, so the element goes after the last Title, Section or
				// group. A column gets a new group of its own here, even when a group already ends
				// the list.
				s = xmlObj.GetType().Name;
				switch (s)
				{
					case TAG_SECTION: return PutSection((Section)xmlObj);
					case TAG_COLUMN: return PutColumnNS((Column)xmlObj);
					default:
						return false;
				}
			}
			catch (Exception ex)
			{
				m_strLastError = ex.Message;
				return false;
			}
		}
		/// <summary>
		/// A method for inserting columns to the estimate.
		/// </summary>
		/// <param name="col">Column which will be inserted.</param>
		/// <param name="nIdx">Index of element before which the element will be inserted. NOTE: the indexing is continuous for all Sections and all Columns</param>
		/// <returns> true if succeded, false if not</returns>
		public bool InsertColumn(Column col, int nIdx)
		{
			try
			{
				int nCount = -1;
				foreach (XmlNode xn in m_xmlObj.ChildNodes)
				{
					string s=xn.Name;
					if (s== "ovColumn:CYSATOROverheadsColumn")
					{
						foreach(XmlNode xnCol in xn.ChildNodes)
						{
							s = xnCol.Name;
							if(s==TAG_COLUMN)
							{
								nCount++;
								if (nCount == nIdx)
								{
									xn.InsertBefore(col.ColumnXmlElement, xnCol);
									return true;
								}
							}
						}
					}
				}
				// Columns alone are counted here, and sections are skipped. An index past the last
				// column falls back to PutColumn, which adds to the last existing group.
				return PutColumn(col);
			}
			catch (Exception ex)
			{
				m_strLastError = ex.Message;
				return false;
			}
		}
		/// <summary>
		/// A method for inserting sections to the estimate.
		/// </summary>
		/// <param name="sec">Section which will be inserted.</param>
		/// <param name="nIdx">Index of element before which the element will be inserted. NOTE: the indexing is continuous only for Sections, NOT For Columns</param>
		/// <returns> true if succeded, false if not</returns>
		public bool InsertSection(Section sec, int nIdx)
		{
			try
			{
				XmlNodeList nl = m_xmlObj.SelectNodes(TAG_SECTION);
				if (nl.Count > 0)
				{
					// The index counts Sections only. Any index at or past the number of sections
					// appends through PutSection. A negative index lands in the catch and returns
					// false.
					if (nIdx >= nl.Count) return PutSection(sec);
					else m_xmlObj.InsertBefore(sec.SectionXmlElement, nl.Item(nIdx));
				}
				else return PutSection(sec);
				return true;
			}
			catch (Exception ex)
			{
				m_strLastError = ex.Message;
				return false;
			}
		}
		/// <summary>
		/// A method for retrieving Title of estimate.
		/// </summary>
		/// <returns> string containing Title, or an empty string if something goes wrong</returns>
		public string GetTitle()
		{
			try
			{
				XmlNodeList nl = ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_TITLE);
				// With no Title present, Item(0) is null, so the exception path returns an empty
				// string. The search also matches nested Title elements.
				return nl.Item(0).InnerText;
			}
			catch (Exception ex)
			{
				m_strLastError = ex.Message;
				return "";
			}
		}
		/// <summary>
		/// A method for retrieving Section element 
		/// </summary>
		/// <param name="nIdx">Index of section. NOTE: indexing is continuous only for sections, NOT columns. </param>
		/// <returns> Section element, or null if something fails. </returns>
		public Section GetSection(int nIdx)
		{
			try
			{
				int nCount = -1;
				Section sect = new Section(m_xmlDoc, m_xmlObj);
				foreach (XmlNode xn in m_xmlObj.ChildNodes)
				{
					if (xn.Name == TAG_SECTION)
					{
						nCount++;
						if(nCount==nIdx)
						{
							sect.SectionXmlElement = (XmlElement)xn;
							sect.SetLocator(Locator, nIdx, TAG_SECTION);
							return sect;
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

        /// <summary>
        /// A method for retrieving Surcharge element 
        /// </summary>
        /// <param name="nIdx">Index of section. NOTE: indexing is continuous only for Surcharges. </param>
        /// <returns> Surcharge element, or null if something fails. </returns>
        public Surcharge GetSurcharge(int nIdx)
		{
			try
			{
				int nCount = -1;
				Surcharge surch = new Surcharge(m_xmlDoc, m_xmlObj);
				foreach (XmlNode xn in ((XmlElement)m_xmlObj).ChildNodes)
				{
					if (xn.Name == TAG_SURCHARGE)
					{
						nCount++;
						if (nCount == nIdx)
						{
							// A Surcharge at the requested index that fails Create gives null,
							// just as an index that is out of range does.
							if (surch.Create(xn)) { return surch; }
							else { return null; }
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

        /// <summary>
        /// Overriden method for retrieving Summary element.
        /// </summary>
        /// <returns> Summary element, or null if something fails. </returns>
        public override Summary GetSummary()
		{
			try
			{
				Summary summ = new Summary(m_xmlDoc, m_xmlObj);
				foreach (XmlNode xn in ((XmlElement)m_xmlObj).ChildNodes)
				{
					if (xn.Name == TAG_SUMMARY)
					{
						summ.SummaryXmlElement = xn;
						return summ;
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

        /// <summary>
        /// A method for retrieving CalculationOptions element.
        /// </summary>
        /// <returns> Calculation Options element, or null if something fails. </returns>
        public CalculationOptions GetCalculationOptions()
		{
			try
			{
				CalculationOptions calc = new CalculationOptions(m_xmlDoc);
				foreach (XmlNode xn in ((XmlElement)m_xmlObj).ChildNodes)
				{
					if (xn.Name == TAG_CALCULATIONOPTIONS)
					{
						calc.CalculationOptionsXmlElement = xn;
						return calc;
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

        /// <summary>
        /// A method for retrieving Feature element by index.
        /// </summary>
        /// <param name="nIdx">Index of Feature. NOTE: indexing is continuous only for Features</param>
        /// <returns> Feature element, or null if something fails. </returns>
        public Feature GetFeature(int nIdx)
		{
			try
			{
				int nCount = -1;
				Feature feat = new Feature(m_xmlDoc, m_xmlObj);
				foreach (XmlNode xn in m_xmlObj.ChildNodes)
				{
					if (xn.Name == TAG_FEATURE)
					{
						nCount++;
						if (nCount == nIdx)
						{
							feat.FeatureXmlElement = (XmlElement)xn;
							feat.SetLocator(Locator, nIdx, TAG_FEATURE);
							return feat;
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
        /// <summary>
        /// A method for retrieving Feature element by name
        /// </summary>
        /// <param name="strNazwa">Name of searched Feature</param>
        /// <returns>Feature element, or null if something fails. </returns>
        public Feature GetFeature(string strNazwa)
		{
			try
			{
				// This count is 1-based, so one less is passed to SetLocator, which takes a 0-based
				// index as the index overload does. A duplicate name returns the first match.
				int nCount = 0;
				Feature feat = new Feature(m_xmlDoc, m_xmlObj);
				foreach (XmlNode xn in m_xmlObj.ChildNodes)
				{
					if (xn.Name == TAG_FEATURE)
					{
						nCount++;
						if (xn.Attributes.GetNamedItem(ATT_NAME).InnerText == strNazwa)
						{
							feat.FeatureXmlElement = (XmlElement)xn;
							feat.SetLocator(Locator, nCount - 1, TAG_FEATURE);
							return feat;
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

        /// <summary>
        /// A method for retrieving Column by index.
        /// </summary>
        /// <param name="nIdx">Index of column. NOTE: indexing is continuous only for Columns</param>
        /// <returns> Column element, or null if something fails. </returns>
        public Column GetColumn(int nIdx)
		{
			try
			{
				string strXPath = "";
				int nCount = -1;
				// The group number is 1-based for the XPath predicate. Two groups holding 3 and 2
				// columns give index 4 as the second column of the second group, located at
				// ovColumn:CYSATOROverheadsColumn[2].
				int nACount = 0;
				int nColCount = 0;
				Column col = new Column(m_xmlDoc, m_xmlObj);
				foreach (XmlNode xn in m_xmlObj.ChildNodes)
				{
					if (xn.Name == "ovColumn:CYSATOROverheadsColumn")
					{
						nColCount=0;
						nACount++;
						foreach (XmlNode xnCol in xn.ChildNodes)
						{
							if (xnCol.Name == TAG_COLUMN)
							{
								nCount++;
								nColCount++;
								if (nCount == nIdx)
								{
									col.ColumnXmlElement = (XmlElement)xnCol;
									strXPath = Locator + "/ovColumn:CYSATOROverheadsColumn["+nACount.ToString()+"]";
									col.SetLocator(strXPath, nColCount - 1, TAG_COLUMN);
									return col;
								}
							}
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
        /// <summary>
        /// A function that returns the number of Sections.
        /// </summary>
        /// <returns> Number of Sections, or 0 if something fails.</returns>
        public int GetSectionCount()
		{
			try
			{
				int c = 0;
				foreach (XmlNode xn in m_xmlObj.ChildNodes)
				{
					if (xn.Name == TAG_SECTION) c++;
				}
				return c;
			}
			catch (Exception ex)
			{
				m_strLastError = ex.Message;
				return 0;
			}
		}
        /// <summary>
        /// A function that returns the number of Columns.
        /// </summary>
        /// <returns> Number of Columns, or 0 if something fails.</returns>
        public int GetColumnCount()
		{
			try
			{
				int c = 0;
				foreach (XmlNode xn in m_xmlObj.ChildNodes)
				{
					if (xn.Name == "ovColumn:CYSATOROverheadsColumn")
					{
						foreach (XmlNode xnCol in xn.ChildNodes)
						{
							if (xnCol.Name == TAG_COLUMN) c++;
						}
					}
				}
				return c;
			}
			catch (Exception ex)
			{
				m_strLastError = ex.Message;
				return 0;
			}
		}
        /// <summary>
        /// A function that returns the total number of Sections and Columns.
        /// </summary>
        /// <returns> Number of Sections and Columns, or 0 if something fails.</returns>
        public int GetSectionColumnCount()
		{
			try
			{
				return GetSectionCount() + GetColumnCount();
			}
			catch (Exception ex)
			{
				m_strLastError = ex.Message;
				return 0;
			}
		}

        /// <summary>
        /// A function that retrieves element from the estimate.
        /// </summary>
        /// <param name="nIdx">Index of the element, continuous for Columns and Sections</param>
        /// <returns> Section or Column element, or null if something fails.</returns>
        public TalnoRo GetElement(int nIdx)
		{
			try
			{
				int nCount = -1;
				foreach (XmlNode xnMain in m_xmlObj.ChildNodes)
				{
					switch (xnMain.Name)
					{
						case TAG_SECTION:
							nCount++;
							if (nCount != nIdx) continue;
							else
							{
								Section sect = new Section(m_xmlDoc);
								if (sect.Create(xnMain)) return sect;
								else return null;
							}
						case "ovColumn:CYSATOROverheadsColumn":
							foreach (XmlNode xnCol in xnMain.ChildNodes)
							{
								if (xnCol.Name == TAG_COLUMN)
								{
									nCount++;
									if (nCount == nIdx)
									{
										Column col = new Column(m_xmlDoc);
										if (col.Create(xnCol)) return col;
										else return null;
									}
								}
							}
							break;
						default: break;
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
        /// <summary>
        /// A function that retrieves element from the estimate, using XPaths.
        /// </summary>
        /// <param name="strXPath">XPath of desired element, NOT including 'Estimate' element. If passed xpath equals &quot;&quot; (empty), queries the xml document</param>
        /// <returns> Section or Column element, or null if somethin fails.</returns>
        public TalnoRo GetElementByXPath(string strXPath)
		{
			try
            {   // there is some duplication and ambiguity in the code concerning requests for empty xpath
				NodeFindData ndFind = new NodeFindData();
				// Without a wrapped element, the XPath is run against the whole document.
				if (m_xmlObj == null) { ndFind.node = m_xmlDoc; }
				else { ndFind.node = m_xmlObj; }
				ndFind.strPrefixes = new string[] { NS_COL_PREFIX, "resource" };
				ndFind.strNamespaces = new string[] { "urn:CYSATOR3overheadsColumnBASE", "urn:CYSATOR3resourceBASE" };
				return ReturnObject(GetNodeByXPath(ndFind, strXPath));
			}
			catch (Exception ex)
			{
				m_strLastError = ex.Message;
				return null;
			}
		}
        /// <summary>
        /// A function that retrieves element from the estimate, using XPaths. More flexible than the previous one.
        /// </summary>
        /// <param name="strXPath"><inheritdoc cref="GetElementByXPath(string)"/> Can contain an additional element name in the end.</param>
        /// <param name="strElementName">Element which, if found in strXpath path, will be cut from the xpath string. Example:  useful when the code returns a column, but would actually contain surcharges that have to be retrieved too.</param>
        /// <returns> Section, Column or Extant (Resource) element, or null if somethin fails.</returns>
        public TalnoRo GetElementByXPath(string strXPath, string strElementName)
		{
			try
			{
				strXPath = CutXPath(strXPath, strElementName);
				NodeFindData ndFind = new NodeFindData();
				if (m_xmlObj == null) { ndFind.node = m_xmlDoc; }
				else { ndFind.node = m_xmlObj; }
				ndFind.strPrefixes = new string[] { NS_COL_PREFIX, "resource" };
				ndFind.strNamespaces = new string[] { "urn:CYSATOR3overheadsColumnBASE", "urn:CYSATOR3resourceBASE" };
				return ReturnObject(GetNodeByXPath(ndFind, strXPath));
			}
			catch (Exception ex)
			{
				m_strLastError = ex.Message;
				return null;
			}
		}
        /// <summary>
        /// A function that cuts the xpath after first occurence of the given element's name.
        /// </summary>
        /// <remarks>
        /// Useful when the code is expecting some last element, but the treated xmlobject is 1/2 elements higher in the hierarchy.
        /// </remarks>
        /// <param name="strXPath">XPath string to cut. It includes 1 of possible elements to address the xml document</param>
        /// <param name="strElementName">Element which, if found in strXpath path, will be cut from the xpath string. Example:  useful when the code returns a column, but would actually contain surcharges that have to be retrieved too.</param>
        /// <returns> Edited XPath on success, unedited XPath on failure, and empty string if strElementName is not found in strXPath</returns>
        protected string CutXPath(string strXPath, string strElementName)
		{
			try
			{
				// The path is cut at the first '/' after the last occurrence of the name.
				// "a/Column[2]/Surcharge" with "Column" gives "a/Column[2]". A name that is not
				// found makes the search start at -1 and throws, so "" is returned. A name with no
				// slash after it returns the path unchanged.
				int pos = strXPath.LastIndexOf(strElementName);
				pos = strXPath.IndexOf('/', pos);
				return (pos > 0) ? strXPath.Substring(0, pos) : strXPath;
			}
			catch (Exception ex)
			{
				m_strLastError = ex.Message;
				return "";
			}
		}
        /// <summary>
        /// Helper function that creates the object corresponding to the given node.
        /// </summary>
        /// <param name="node">XmlNode of the element</param>
        /// <returns>Object wrapping the node, or null if the node is not recognised</returns>
        protected virtual TalnoRo ReturnObject(XmlNode node)
		{
			try
			{
				// A null node throws here and returns null. Extant and ExtantLME are both wrapped
				// as Extant. The result of Create is ignored.
				switch (node.Name)
				{
					case TAG_SECTION:
						Section sect = new Section(m_xmlDoc);
						sect.Create(node);
						return sect;
					case TAG_COLUMN:
						Column col = new Column(m_xmlDoc);
						col.Create(node);
						return col;
					case "Resource":
						Resource res = new Resource(m_xmlDoc);
						res.Create(node);
						return res;
					case "Extant":
						Extant ext = new Extant(m_xmlDoc);
						ext.Create(node);
						return ext;
					case TAG_ESTIMATE:
						Estimate est = new Estimate(m_xmlDoc);
						est.Create(node);
						return est;
					case TAG_FEATURE:
						Feature feat = new Feature(m_xmlDoc);
						feat.Create(node);
						return feat;
					case TAG_SURCHARGE:
						Surcharge surch = new Surcharge(m_xmlDoc);
						surch.Create(node);
						return surch;
					case "Overheads":
						Overheads ovs = new Overheads(m_xmlDoc);
						ovs.Create(node);
						return ovs;
					case "Factors":
						Factors fact = new Factors(m_xmlDoc);
						fact.Create(node);
						return fact;
					case "QuantitySurvey":
						QuantitySurvey qs = new QuantitySurvey(m_xmlDoc);
						qs.Create(node);
						return qs;
					case TAG_SUMMARY:
						Summary summ = new Summary(m_xmlDoc);
						summ.Create(node);
						return summ;
					case TAG_CALCULATIONOPTIONS:
						CalculationOptions calc = new CalculationOptions(m_xmlDoc);
						calc.Create(node);
						return calc;
					case "ExtantLME":
						Extant extLME = new Extant(m_xmlDoc);
						extLME.Create(node);
						return extLME;
					default:
						return null;
				}
			}
			catch (Exception ex)
			{
				m_strLastError = ex.Message;
				return null;
			}
		}
        /// <summary>
        /// An Estimate with no siblings is removed together with its parent, so the parent is not
        /// left empty; otherwise only this element is removed through the base class. The parent
        /// and grandparent must both exist, or the exception is caught and false is returned.
        /// </summary>
        public override bool Remove()
        {
            try
            {
				if (m_xmlObj.NextSibling == null && m_xmlObj.PreviousSibling == null)
				{
					m_xmlObj.ParentNode.ParentNode.RemoveChild(m_xmlObj.ParentNode);
					return true;
				}
				else return base.Remove();
			}
            catch (Exception ex)
            {
				this.m_strLastError = ex.Message;
				return false;
            }
        }
        public bool RemoveAllSurcharges()
        {
            try
            {
				bool done = false;
				// The scan starts again after every removal, because removing a child while
				// enumerating ChildNodes would break the enumeration.
				while (!done)
				{
					done = true;
					foreach (XmlNode xn in m_xmlObj.ChildNodes)
					{
						 if(xn.Name == TAG_SURCHARGE)
                        {
							m_xmlObj.RemoveChild(xn);
							done = false;
							break;
                        }
					}
				}
				return true;
			}
            catch (Exception ex)
            {
				this.m_strLastError = ex.Message;
				return false;
            }
        }
    }
}
