/*
 * Manages a CYSATOREstimate element in namespace urn:CYSATOR3estimateBASE that holds Estimate
 * children: it creates or wraps that element, can schema-validate a file before loading it, and
 * adds, replaces, counts and fetches Estimate entries. Most methods use the wrapped element
 * m_xmlObj when one is set and fall back to the document root, or to the base class, when it is
 * null. The same object thus serves a standalone estimate document and an estimate nested in
 * another document. Apart from the constructors and GetNode, errors are caught, their message kept
 * in m_strLastError, and false, 0, 0.0, an empty string or null returned.
 */
using System;
using System.Globalization;
using System.Xml;

namespace DalviLor
{
	/// Class:  CYSATOREstimate
	public class CYSATOREstimate : TalnoRo
	{
		private const string NS_ESTIMATEBASE			= "urn:CYSATOR3estimateBASE";
		private const string NS_PREFIX					= "estimate";

		private const string TAG_ATHESTIMATE			= "CYSATOREstimate";
		private const string TAG_ESTIMATE				= "Estimate";

		/// <summary>
		/// Set by Create(XmlDocument) to the document root. Other methods use m_xmlObj instead.
		/// </summary>
		private XmlNode m_xmlParentNode;

		public XmlNode CYSATOREstimateXmlElement 
		{
			get { return m_xmlObj; }
		}

        public CYSATOREstimate() : base()
        {

        }

        public CYSATOREstimate(XmlDocument xmlDoc)
        {
            m_xmlDoc = xmlDoc;
        }

        public override bool Create()
        {		
            try
            {
                if (base.Create())
                {
                    // Adds the prefixed root to the document itself, so this only succeeds while
                    // the document has no root element yet; m_xmlObj is not assigned here.
                    m_xmlDoc.AppendChild(m_xmlDoc.CreateElement(CYSATOREstimate.NS_PREFIX, CYSATOREstimate.TAG_ATHESTIMATE, CYSATOREstimate.NS_ESTIMATEBASE));                    
                    return true;
                }                
                return false;
            }
            catch (Exception ex)
            {
                m_strLastError = ex.Message;
                return false;
            }
        }

        public bool Create(XmlDocument parentDoc, XmlNode parentNode)
		{				
			try
			{
				m_xmlDoc		= parentDoc;
				m_xmlParentNode = parentNode;
				// AppendChild returns the inserted node, which becomes the wrapped element that
				// the later methods use.
				m_xmlObj		= m_xmlParentNode.AppendChild(m_xmlDoc.CreateElement(CYSATOREstimate.NS_PREFIX, CYSATOREstimate.TAG_ATHESTIMATE, CYSATOREstimate.NS_ESTIMATEBASE));			
				return true;
			}
			catch(Exception ex)
			{	
				m_strLastError = ex.Message;
				return false;
			}
		}

		public bool Create(XmlDocument parentDoc)
		{				
			try
			{
				m_xmlDoc = parentDoc;
				// A document with no root gives a null DocumentElement, so the append throws and
				// false is returned.
				m_xmlParentNode = m_xmlDoc.DocumentElement;
				m_xmlObj = m_xmlParentNode.AppendChild(m_xmlDoc.CreateElement(CYSATOREstimate.NS_PREFIX, CYSATOREstimate.TAG_ATHESTIMATE, CYSATOREstimate.NS_ESTIMATEBASE));
				return true;
			}
			catch(Exception ex)
			{
				m_strLastError = ex.Message;
				return false;
			}
		}

		public bool Create(XmlNode cysatorEst)
		{						
			try
			{
				if (cysatorEst == null)
					return false;

				m_xmlDoc = cysatorEst.OwnerDocument;
				m_xmlObj = cysatorEst;
				return true;
			}
			catch(Exception ex)
			{
				m_strLastError = ex.Message;
				return false;
			}
		}

        public bool Load(string strFileNameXML, string strFileNameXSD)
        {
            XmlValidatingReader vreader = null;
            try
            {
                // Runs a full validating pass first and only then reads the file again with the
                // one-argument Load; with no ValidationEventHandler attached, the first schema
                // error throws out of the Read loop, so an invalid file never reaches Load.
                vreader = new XmlValidatingReader(new XmlTextReader(strFileNameXML));
                vreader.ValidationType = ValidationType.Schema;
                vreader.Namespaces = true;
                // A null resolver keeps the reader from fetching external resources named in the
                // file.
                vreader.XmlResolver = null;

                // Set the schema to use.
                vreader.Schemas.Add(GetNamespace(strFileNameXML), strFileNameXSD);

                // Validate the document.                    
                while (vreader.Read()) ;

                return Load(strFileNameXML);
            }
            catch (Exception ex)
            {
                m_strLastError = ex.Message;
                return false;
            }
            finally
            {
                if (vreader != null) vreader.Close();
            }
        }

		/// <summary>
		/// Replaces the estimate at nIdx of the wrapped element, or of the root when there is none.
		/// If nIdx is past the end, the given estimate is appended at the end.
		/// </summary>
		public bool ModifyEstimate(int nIdx, Estimate estimate)
		{
			try
			{
				// The XPath Estimate matches only direct children named Estimate in no namespace,
				// while EstimateCount and GetEstimate count descendants at any depth, so one index
				// can point at different elements when Estimates are nested. A negative or too
				// large nIdx makes Item return null and the element is appended: with two
				// Estimates, nIdx 5 makes it the third.
				XmlNode parent        = m_xmlObj ?? m_xmlDoc.DocumentElement;
				XmlNode inxmlEstimate = parent.SelectNodes(TAG_ESTIMATE).Item(nIdx);
				if (inxmlEstimate != null) parent.ReplaceChild(estimate.EstimateXmlElement, inxmlEstimate);
				else parent.AppendChild(estimate.EstimateXmlElement);
											
				return true;
			}
			catch(Exception ex)
			{
				m_strLastError = ex.Message;
				return false;
			}
		}

		public bool PutEstimate(Estimate estimate)
		{
			try
			{
				// Appends under the wrapped element, or under the root when none is wrapped; an
				// element already in the tree is moved there rather than copied.
				if (this.m_xmlObj == null)
				    m_xmlDoc.DocumentElement.AppendChild(estimate.EstimateXmlElement);
				else
				   this.m_xmlObj.AppendChild(estimate.EstimateXmlElement);

                return true;
			}
			catch(Exception ex)
			{
				m_strLastError = ex.Message;
				return false;
			}
		}

		public int EstimateCount()
		{
			try
			{				
				// Counts Estimate elements at any depth by qualified name; a result of 0 can also
				// mean the lookup failed, which m_strLastError then records.
				if (this.m_xmlObj == null)
				    return m_xmlDoc.DocumentElement.GetElementsByTagName(TAG_ESTIMATE).Count;
				else
				    return ((XmlElement)this.m_xmlObj).GetElementsByTagName(TAG_ESTIMATE).Count;
			}
			catch(Exception ex)
			{				
				m_strLastError = ex.Message;
				return 0;
			}
		}

		public Estimate GetEstimate(int nIdx)
		{
			try
			{
				Estimate est = new Estimate(m_xmlDoc);

				if (this.m_xmlObj == null)
				    est.EstimateXmlElement = m_xmlDoc.DocumentElement.GetElementsByTagName(TAG_ESTIMATE).Item(nIdx);
				else
				    est.EstimateXmlElement = ((XmlElement)this.m_xmlObj).GetElementsByTagName(TAG_ESTIMATE).Item(nIdx);

                // An out-of-range index leaves the element null, and null is returned before
                // SetLocator runs.
                if (est.EstimateXmlElement == null)
                    return null;

				est.SetLocator(this.Locator, nIdx, TAG_ESTIMATE);
						
			    return est;
			}
			catch(Exception ex)
			{				
				m_strLastError = ex.Message;
				return null;
			}
		}

		public override double GetVersion()
		{
			try
			{
                if (this.m_xmlObj == null)
                    return base.GetVersion();
                else
                    return Convert.ToDouble(this.m_xmlObj.Attributes.GetNamedItem(ATT_VERSION).InnerText.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));

			}
			catch(Exception ex)
			{
				m_strLastError = ex.Message;
				return 0.0;
			}
		}

		public override string GetNamespaceInfo()
		{
			try
			{
                // With a wrapped element, the value is read from it instead of the base document.
                if (this.m_xmlObj == null)
				    return base.GetNamespaceInfo();
                else
                    return this.m_xmlObj.Attributes.GetNamedItem(ATT_NAMESPACE).InnerText;
			}
			catch(Exception ex)
			{
				m_strLastError = ex.Message;
				return "";
			}
		}	
		
		public override string GetVendor()
		{
			try
			{
                // With a wrapped element, the first descendant with the vendor tag is read; when
                // it is absent the access throws and an empty string is returned.
                if (this.m_xmlObj == null)
				    return base.GetVendor();
                else
                    return ((XmlElement)this.m_xmlObj).GetElementsByTagName(TAG_VENDOR).Item(0).InnerText;
			}
			catch(Exception ex)
			{
				m_strLastError = ex.Message;
				return "";
			}
		}
        
		public override string GetHeader()
		{
			try
			{
                // Same first-descendant lookup as GetVendor, for the header tag.
                if (this.m_xmlObj == null)
				    return base.GetHeader();
                else
                    return ((XmlElement)this.m_xmlObj).GetElementsByTagName(TAG_HEADER).Item(0).InnerText;
								
			}
			catch(Exception ex)
			{
				m_strLastError = ex.Message;
				return "";
			}				
		}

		public override string GetDescriptionInfo()
		{
			try
			{
                if (this.m_xmlObj == null)
				    return base.GetDescriptionInfo();
                else
                    return ((XmlElement)this.m_xmlObj).GetElementsByTagName(TAG_DESCRIPTION).Item(0).InnerText;
			}
			catch(Exception ex)
			{
				m_strLastError = ex.Message;
				return "";
			}	
		}

		public XmlNode GetNode(string strXPath)
		{
			NodeFindData nodeData;
			
            // Roots the search at the document when nothing is wrapped, otherwise at the wrapped
            // element; the two prefixes and the two namespace URIs are listed in matching order.
            if (this.m_xmlObj == null)
                nodeData.node = this.m_xmlDoc;
            else
			    nodeData.node = this.m_xmlObj;
			
            nodeData.strPrefixes = new string[] {NS_PREFIX, "ovColumn"};
			nodeData.strNamespaces = new string[] {NS_ESTIMATEBASE, "urn:CYSATOR3overheadsColumnBASE"};

			return this.GetNodeByXPath(nodeData, strXPath);
		}
	}
}
