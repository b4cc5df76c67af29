/*
 * Wraps one Address XML element and reads and writes its child fields, keeping them in the fixed
 * order Street, Phone, City, ZIP, State-Province, E-mail. A constructor or Create overload must
 * first set m_xmlDoc, and a Create overload or the AddressXmlElement setter must set the element
 * m_xmlObj, because every Put builds its new child from m_xmlDoc and inserts it under m_xmlObj.
 * Each Put either overwrites an existing child of the same name or inserts a new one after the
 * last earlier field it finds. Each Get returns the text of the first matching descendant. The
 * Create, Put, Get and Parent members catch any exception, keep its message in m_strLastError and
 * return false, an empty string or null.
 */
using System;
using System.Xml;

namespace DalviLor
{
	/// Class:  Address
	public class Address : TalnoRo
	{
		/// <summary>
		/// Tag names of the child fields, declared in the same order that the Put methods keep them
		/// in under the Address element.
		/// </summary>
		private const string TAG_ADDRESS = "Address";
		private const string TAG_STREET = "Street";
		private const string TAG_PHONE = "Phone";
		private const string TAG_CITY = "City";
		private const string TAG_ZIP = "ZIP";
		private const string TAG_STATE_PROVINCE = "State-Province";
		private const string TAG_EMAIL = "E-mail";

		/// <summary>
		/// Parent node given to the constructor or to Create(XmlDocument, XmlNode); Parent builds
		/// its Supplier from it, and Create(XmlNode) leaves it unchanged.
		/// </summary>
		private XmlNode m_xmlParentNode;

		/// <summary>
		/// The setter swaps the wrapped node without touching m_xmlDoc; since the Put methods
		/// create children in m_xmlDoc, a node from another document makes their insert throw, and
		/// they return false.
		/// </summary>
		public XmlNode AddressXmlElement { 
            get { return m_xmlObj; }
            set { m_xmlObj = value; }
        }

		/// <summary>
		/// Builds a new Supplier over m_xmlDoc on every read, so repeated reads give separate
		/// objects; the bool returned by Create is not inspected, so only an exception yields null.
		/// </summary>
		public Supplier Parent 
		{
			get 
			{ 
				try
				{										
					Supplier sup	= new Supplier(m_xmlDoc);
					sup.Create(m_xmlParentNode);
					return sup;
				}
				catch(Exception ex)
				{
					
					m_strLastError = ex.Message;
					return null;					
				}
			}
		}

        /// <summary>
        /// Stores the document and parent only; m_xmlObj is not assigned here.
        /// </summary>
        public Address(XmlDocument parentDoc, XmlNode parent): base()
        {

            
            m_xmlParentNode = parent;
            m_xmlDoc = parentDoc;
        }


        public Address() : base()
        {
        }

		public bool Create(XmlDocument parentDoc, XmlNode parent)
		{
		
			try
			{
				m_xmlDoc = parentDoc;
				m_xmlParentNode = parent;				
				// The new Address element is created in parentDoc but not inserted under parent,
				// so the caller must attach AddressXmlElement itself; parent is kept for the
				// Parent property.
				m_xmlObj = m_xmlDoc.CreateElement(TAG_ADDRESS);			
				return true;
			}
			catch(Exception ex)
			{				
				m_strLastError = ex.Message;
				return false;
			}
		}

        public override bool Create()
        {

            try
            {

                // Needs m_xmlDoc set beforehand, for instance by the two-argument constructor;
                // with a null document the exception is caught and false returned.
                m_xmlObj = m_xmlDoc.CreateElement(TAG_ADDRESS);
                return true;
            }
            catch (Exception ex)
            {
                m_strLastError = ex.Message;
                return false;
            }

        }

        public bool Create(XmlNode addressNode)
        {
            try
            {
                if (addressNode == null)
                    return false;

                // The document is taken from the node itself, so later Put calls create their
                // children in the same document the node lives in.
                m_xmlDoc = addressNode.OwnerDocument;
                m_xmlObj = addressNode;
                return true;
            }
            catch (Exception ex)
            {
                m_strLastError = ex.Message;
                return false;
            }

        }

        /// <summary>
        /// Street is the first field, so with no existing Street the new element goes before the
        /// current first child, whatever it is; an existing Street only has its text replaced, and
        /// the element created above is dropped.
        /// </summary>
        public bool PutStreet(string strStreet)
		{
			try
			{
				XmlElement xmlStreet = (XmlElement)m_xmlDoc.CreateElement(TAG_STREET);
				xmlStreet.InnerText = strStreet;

				if(m_xmlObj.ChildNodes.Count > 0)					
				{
					for(int nNode = 0; nNode < m_xmlObj.ChildNodes.Count; nNode++)
					{
						// Only direct children are compared, by qualified Name, so a prefixed or
						// deeper Street does not match.
						if(m_xmlObj.ChildNodes.Item(nNode).Name == TAG_STREET)
						{
							m_xmlObj.ChildNodes.Item(nNode).InnerText = strStreet;
							return true;
						}
					}
					m_xmlObj.InsertBefore(xmlStreet, m_xmlObj.ChildNodes.Item(0));
				}
				else
					m_xmlObj.AppendChild(xmlStreet);

				return true;
			}
			catch(Exception ex)
			{
				
				m_strLastError = ex.Message;
				return false;
			}		

		}

		/// <summary>
		/// Example: with children Street, City the scan records Street, ignores City, and Phone
		/// lands after Street, giving Street, Phone, City; with children City, ZIP no earlier field
		/// is found and Phone goes before City.
		/// </summary>
		public bool PutPhone(string strPhone)
		{
			try
			{
				XmlElement xmlPhone = (XmlElement)m_xmlDoc.CreateElement(TAG_PHONE);
				xmlPhone.InnerText = strPhone;

				if(m_xmlObj.ChildNodes.Count > 0)					
				{
					XmlNode xmlNode = null;
					for(int nNode = 0; nNode < m_xmlObj.ChildNodes.Count; nNode++)
					{
						switch(m_xmlObj.ChildNodes.Item(nNode).Name)
						{
							case TAG_STREET:
								xmlNode = m_xmlObj.ChildNodes.Item(nNode);
								// This break leaves only the switch, so the scan goes on and
								// xmlNode ends as the last earlier field in document order; a
								// later Phone child can still end the method early.
								break;
							case TAG_PHONE:
								m_xmlObj.ChildNodes.Item(nNode).InnerText = strPhone;
								return true;
						}
					}
					if(xmlNode != null)
						m_xmlObj.InsertAfter(xmlPhone, xmlNode);
					else
						m_xmlObj.InsertBefore(xmlPhone, m_xmlObj.ChildNodes.Item(0));
				}
				else
					m_xmlObj.AppendChild(xmlPhone);

				return true;
			}
			catch(Exception ex)
			{
				
				m_strLastError = ex.Message;
				return false;
			}		

		}

		/// <summary>
		/// Same scheme as PutPhone with Street and Phone as the earlier fields; example: children
		/// Street, Phone, ZIP become Street, Phone, City, ZIP.
		/// </summary>
		public bool PutCity(string strCity)
		{
			try
			{
				XmlElement xmlCity = (XmlElement)m_xmlDoc.CreateElement(TAG_CITY);
				xmlCity.InnerText = strCity;

				if(m_xmlObj.ChildNodes.Count > 0)					
				{
					XmlNode xmlNode = null;
					for(int nNode = 0; nNode < m_xmlObj.ChildNodes.Count; nNode++)
					{
						switch(m_xmlObj.ChildNodes.Item(nNode).Name)
						{
							case TAG_STREET:
							case TAG_PHONE:
								xmlNode = m_xmlObj.ChildNodes.Item(nNode);
								break;
							case TAG_CITY:
								m_xmlObj.ChildNodes.Item(nNode).InnerText = strCity;
								return true;
						}
					}
					if(xmlNode != null)
						m_xmlObj.InsertAfter(xmlCity, xmlNode);
					else
						m_xmlObj.InsertBefore(xmlCity, m_xmlObj.ChildNodes.Item(0));
				}
				else
					m_xmlObj.AppendChild(xmlCity);

				return true;
			}
			catch(Exception ex)
			{
				
				m_strLastError = ex.Message;
				return false;
			}	
		}

		/// <summary>
		/// Street, Phone and City count as earlier fields; example: children Street, State-Province
		/// become Street, ZIP, State-Province.
		/// </summary>
		public bool PutZIP(string strZIP)
		{
			try
			{
				XmlElement xmlZIP = (XmlElement)m_xmlDoc.CreateElement(TAG_ZIP);
				xmlZIP.InnerText = strZIP;

				if(m_xmlObj.ChildNodes.Count > 0)					
				{
					XmlNode xmlNode = null;
					for(int nNode = 0; nNode < m_xmlObj.ChildNodes.Count; nNode++)
					{
						switch(m_xmlObj.ChildNodes.Item(nNode).Name)
						{
							case TAG_STREET:
							case TAG_PHONE:
							case TAG_CITY:
								xmlNode = m_xmlObj.ChildNodes.Item(nNode);
								break;
							case TAG_ZIP:
								m_xmlObj.ChildNodes.Item(nNode).InnerText = strZIP;
								return true;
						}
					}
					if(xmlNode != null)
						m_xmlObj.InsertAfter(xmlZIP, xmlNode);
					else
						m_xmlObj.InsertBefore(xmlZIP, m_xmlObj.ChildNodes.Item(0));
				}
				else
					m_xmlObj.AppendChild(xmlZIP);

				return true;
			}
			catch(Exception ex)
			{
				
				m_strLastError = ex.Message;
				return false;
			}	
		}

		/// <summary>
		/// The four earlier fields are candidates, so State-Province goes after whichever of them
		/// comes last.
		/// </summary>
		public bool PutStateProvince(string strStateProvince)
		{
			try
			{
				XmlElement xmlSP = (XmlElement)m_xmlDoc.CreateElement(TAG_STATE_PROVINCE);
				xmlSP.InnerText = strStateProvince;

				if(m_xmlObj.ChildNodes.Count > 0)					
				{
					XmlNode xmlNode = null;
					for(int nNode = 0; nNode < m_xmlObj.ChildNodes.Count; nNode++)
					{
						switch(m_xmlObj.ChildNodes.Item(nNode).Name)
						{
							case TAG_STREET:
							case TAG_PHONE:
							case TAG_CITY:
							case TAG_ZIP:
								xmlNode = m_xmlObj.ChildNodes.Item(nNode);
								break;
							case TAG_STATE_PROVINCE:
								m_xmlObj.ChildNodes.Item(nNode).InnerText = strStateProvince;
								return true;
						}
					}
					if(xmlNode != null)
						m_xmlObj.InsertAfter(xmlSP, xmlNode);
					else
						m_xmlObj.InsertBefore(xmlSP, m_xmlObj.ChildNodes.Item(0));
				}
				else
					m_xmlObj.AppendChild(xmlSP);

				return true;
			}
			catch(Exception ex)
			{
				
				m_strLastError = ex.Message;
				return false;
			}		
		}

		/// <summary>
		/// E-mail is the last field and goes after the last of the five others; when only unknown
		/// children exist it is inserted before the first of them rather than appended.
		/// </summary>
		public bool PutEmial(string strEmail)
		{
			try
			{
				XmlElement xmlEmail = (XmlElement)m_xmlDoc.CreateElement(TAG_EMAIL);
				xmlEmail.InnerText = strEmail;

				if(m_xmlObj.ChildNodes.Count > 0)					
				{
					XmlNode xmlNode = null;
					for(int nNode = 0; nNode < m_xmlObj.ChildNodes.Count; nNode++)
					{
						switch(m_xmlObj.ChildNodes.Item(nNode).Name)
						{
							case TAG_STREET:
							case TAG_PHONE:
							case TAG_CITY:
							case TAG_ZIP:
							case TAG_STATE_PROVINCE:
								xmlNode = m_xmlObj.ChildNodes.Item(nNode);
								break;
							case TAG_EMAIL:
								m_xmlObj.ChildNodes.Item(nNode).InnerText = strEmail;
								return true;
						}
					}
					if(xmlNode != null)
						m_xmlObj.InsertAfter(xmlEmail, xmlNode);
					else
						m_xmlObj.InsertBefore(xmlEmail, m_xmlObj.ChildNodes.Item(0));
				}
				else
					m_xmlObj.AppendChild(xmlEmail);

				return true;
			}
			catch(Exception ex)
			{
				
				m_strLastError = ex.Message;
				return false;
			}		
		}

		/// <summary>
		/// GetElementsByTagName searches all descendants by qualified name and the first match
		/// wins; with none, Item(0) is null and the InnerText access throws, giving an empty
		/// string, so an empty result can mean either a missing or a blank field.
		/// </summary>
		public string GetStreet()
		{
			try
			{				
				return ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_STREET).Item(0).InnerText;
			}
			catch(Exception ex)
			{
			
				m_strLastError = ex.Message;
				return "";
			}		
		}

		/// <summary>
		/// Same lookup and empty-string fallback as GetStreet, for the Phone field.
		/// </summary>
		public string GetPhone()
		{
			try
			{				
				return ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_PHONE).Item(0).InnerText;
			}
			catch(Exception ex)
			{
			
				m_strLastError = ex.Message;
				return "";
			}		
		}

		public string GetCity()
		{
			try
			{				
				return ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_CITY).Item(0).InnerText;
			}
			catch(Exception ex)
			{
			
				m_strLastError = ex.Message;
				return "";
			}		
		}
	
		public string GetZIP()
		{
			try
			{				
				return ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_ZIP).Item(0).InnerText;
			}
			catch(Exception ex)
			{
			
				m_strLastError = ex.Message;
				return "";
			}		
		}

		public string GetStateProvince()
		{
			try
			{				
				return ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_STATE_PROVINCE).Item(0).InnerText;
			}
			catch(Exception ex)
			{
			
				m_strLastError = ex.Message;
				return "";
			}		
		}

		public string GetEmail()
		{
			try
			{				
				return ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_EMAIL).Item(0).InnerText;
			}
			catch(Exception ex)
			{
			
				m_strLastError = ex.Message;
				return "";
			}		
		}

		/// <summary>
		/// Searches from the wrapped Address element, with the prefix array and the namespace array
		/// given in the same order; this method has no catch of its own.
		/// </summary>
		public XmlNode GetNode(string strXPath)
		{
			NodeFindData nodeData;
			nodeData.node = this.m_xmlObj;
			nodeData.strPrefixes = new string[] {"supplier"};
			nodeData.strNamespaces = new string[] {"urn:CYSATOR3supplierBASE"};

			return this.GetNodeByXPath(nodeData, strXPath);
		}
	}
}
