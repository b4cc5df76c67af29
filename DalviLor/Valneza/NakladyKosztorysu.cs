/*
 * Builds and reads one XML element named "naklad_kosztorysu", keeping its ID and type as
 * attributes and up to twelve named child elements in a fixed order. The object either makes a
 * fresh element through the XmlDocument stored in m_xmlDoc, or wraps an existing node via
 * Create(XmlNode). The Put methods then write into m_xmlObj, and the Get methods read from it.
 * Every method catches its own exceptions, stores the message in m_strLastError, and returns false
 * or a default value instead of throwing, so callers must check results. Numbers are written with
 * a dot decimal separator and read back in the current culture.
 */
using System;
using System.Xml;
using System.Globalization;

namespace DalviLor.Valneza
{
	/// <summary>
	/// Relies on the base class for the fields m_xmlDoc (document that creates nodes), m_xmlObj
	/// (the wrapped element) and m_strLastError (message of the last caught exception); each method
	/// here reads or writes these.
	/// </summary>
	public class NakladyKosztorysu : TalnoRo
	{
		///
		/// Tagi nagłówka
		///
		private const string TAG_NAKLAD_KOSZTORYSU		= "naklad_kosztorysu";
		/// <summary>
		/// The order of these child tags, from Numer to KodDostawcy, is the order each Put method
		/// keeps: a new child goes right after the last earlier-listed sibling it finds.
		/// </summary>
		private const string TAG_NUMER					= "Numer";
		private const string TAG_NAZWA					= "Nazwa";
		private const string TAG_JEDNOSTKAMIARY			= "JednostkaMiary";
		private const string TAG_CENA					= "Cena";
		private const string TAG_ILOSC					= "Ilosc";
		private const string TAG_WARTOSC				= "Wartosc";
		private const string TAG_STAWKAKZ				= "StawkaKz";
		private const string TAG_CENAKZ					= "CenaKz";
		private const string TAG_INDEKS					= "Indeks";
		private const string TAG_TYPINDEKSU				= "TypIndeksu";
		private const string TAG_INDEKS_DOSTAWCY		= "IndeksDostawcy";
		private const string TAG_KOD_DOSTAWCY			= "KodDostawcy";

		/// <summary>
		/// Atrybuty nagłówka
		/// </summary>
		private const string ATT_ID					= "ID";
		private const string ATT_TYP					= "Typ";

		/// <summary>
		/// Exposes the wrapped node so a caller can attach it to a parent, because CreateElement
		/// makes it without placing it in the tree.
		/// </summary>
		public XmlNode NakladyXmlElement { get { return m_xmlObj; } }


		/// <summary>
		/// Creates the element at once but does not insert it anywhere in parentDoc; the caller
		/// does that through NakladyXmlElement.
		/// </summary>
		public NakladyKosztorysu(XmlDocument parentDoc) { m_xmlDoc = parentDoc; m_xmlObj = m_xmlDoc.CreateElement(TAG_NAKLAD_KOSZTORYSU); }
		/// <summary>
		/// Sets no document or node here, so Create(XmlNode), or a set m_xmlDoc before Create(), is
		/// needed before any Put or Get call works.
		/// </summary>
		public NakladyKosztorysu() {}

		/// <summary>
		/// Replaces m_xmlObj with a new empty element, dropping any node held before; if m_xmlDoc
		/// is null the exception is caught and false is returned.
		/// </summary>
		public override bool Create()
		{
			try
			{ 
				m_xmlObj = m_xmlDoc.CreateElement(TAG_NAKLAD_KOSZTORYSU);
				return true;
			}
			catch(Exception xcp)
			{ 
				m_strLastError = xcp.Message;
				return false;
			}
		}
		/// <summary>
		/// Wraps an existing node, for example one found while reading a document, without checking
		/// its name; later Puts change that node in place.
		/// </summary>
		public bool Create(XmlNode nakladyNode)
		{
			try
			{
				if (nakladyNode == null)
					return false;
				// The owner document is taken so that new children and attributes are created in
				// the same document as the node they are added to.
				m_xmlDoc = nakladyNode.OwnerDocument;
				m_xmlObj = nakladyNode;
				return true;
			}
			catch(Exception xcp)
			{
				m_strLastError = xcp.Message;
				return false;
			}
		}
		/// <summary>
		/// Writes the ID as a decimal string, for example 42 becomes "42"; GetID reads it back.
		/// </summary>
		public bool PutID(uint nID)
		{
			try
			{
				XmlAttribute id = m_xmlDoc.CreateAttribute(ATT_ID);
				id.InnerText = nID.ToString();
				m_xmlObj.Attributes.Append(id);
				return true;
			}
			catch(Exception xcp)
			{
				m_strLastError = xcp.Message;
				return false;
			}
		}
		/// <summary>
		/// Stores the type as the text given by ConvertLME2String; GetLMEType reverses this with
		/// ConvertString2LMEType.
		/// </summary>
		public bool PutType(LMEType lmeType)
		{
			try
			{
				XmlAttribute typ = m_xmlDoc.CreateAttribute(ATT_TYP);
				typ.InnerText = ConvertLME2String(lmeType);
				m_xmlObj.Attributes.Append(typ);
				return true;
			}
			catch(Exception xcp)
			{
				m_strLastError = xcp.Message;
				return false;
			}
		}
		/// <summary>
		/// Numer always belongs first: an existing Numer child has its text replaced, otherwise the
		/// new element goes before the current first child, or becomes the only child.
		/// </summary>
		public bool PutNumer(int nNumer)
		{
			try 
			{
				XmlElement numer = m_xmlDoc.CreateElement(TAG_NUMER);
				numer.InnerText = nNumer.ToString();
				// Only direct children are searched, so a Numer deeper in the subtree is not
				// updated.
				if(m_xmlObj.ChildNodes.Count > 0)
				{
					for(int x=0; x<m_xmlObj.ChildNodes.Count; ++x)
					{
						if(m_xmlObj.ChildNodes.Item(x).Name == TAG_NUMER)
						{
							m_xmlObj.ChildNodes.Item(x).InnerText = numer.InnerText;
							return true;
						}
					}
					m_xmlObj.InsertBefore(numer, m_xmlObj.ChildNodes.Item(0));
				}
				else m_xmlObj.AppendChild(numer);
				return true;
			}
			catch(Exception xcp)
			{
				m_strLastError = xcp.Message;
				return false;
			}
		}

		/// <summary>
		/// Updates an existing Nazwa child, or inserts one right after Numer, or first when there
		/// is no Numer.
		/// </summary>
		public bool PutNazwa(string strNazwa)
		{
			try 
			{
				XmlElement nazwa = m_xmlDoc.CreateElement(TAG_NAZWA);
				nazwa.InnerText = strNazwa;
				if(m_xmlObj.ChildNodes.Count > 0)
				{
					XmlNode nodeNumer = null;
					// The scan runs over all children before inserting, because a Nazwa placed
					// later still has to be found and updated instead of duplicated.
					for(int x=0; x<m_xmlObj.ChildNodes.Count; ++x)
					{
						switch(m_xmlObj.ChildNodes.Item(x).Name)
						{
							case TAG_NUMER:
								nodeNumer = m_xmlObj.ChildNodes.Item(x);
								break;

							case TAG_NAZWA:
								m_xmlObj.ChildNodes.Item(x).InnerText = nazwa.InnerText;
								return true;
						}
					}
					// Example: with children [Cena] and no Numer, Nazwa goes before Cena, giving
					// [Nazwa, Cena].
					if(nodeNumer != null)
						m_xmlObj.InsertAfter(nazwa, nodeNumer);
					else
						m_xmlObj.InsertBefore(nazwa, m_xmlObj.ChildNodes.Item(0));
				}
				else m_xmlObj.AppendChild(nazwa);
				return true;
			}
			catch(Exception xcp)
			{
				m_strLastError = xcp.Message;
				return false;
			}
		}
		/// <summary>
		/// Same pattern as PutNazwa, with Numer and Nazwa as possible predecessors.
		/// </summary>
		public bool PutJednostkaMiary(string strJednostkaMiary)
		{
			try 
			{
				XmlElement jm = m_xmlDoc.CreateElement(TAG_JEDNOSTKAMIARY);
				jm.InnerText = strJednostkaMiary;
				if(m_xmlObj.ChildNodes.Count > 0)
				{
					// Holds the last Numer or Nazwa seen in document order. Example: children
					// [Numer, Cena] leave it at Numer, so JednostkaMiary lands between Numer and
					// Cena.
					XmlNode nodePoprzedni = null;
					for(int x=0; x<m_xmlObj.ChildNodes.Count; ++x)
					{
						switch(m_xmlObj.ChildNodes.Item(x).Name)
						{
							case TAG_NUMER:
							case TAG_NAZWA:
								nodePoprzedni = m_xmlObj.ChildNodes.Item(x);
								break;

							case TAG_JEDNOSTKAMIARY:
								m_xmlObj.ChildNodes.Item(x).InnerText = jm.InnerText;
								return true;
						}
					}
					// With no earlier-listed sibling, the element goes first, ahead of any later
					// tags such as Cena or foreign children.
					if(nodePoprzedni != null)
						m_xmlObj.InsertAfter(jm, nodePoprzedni);
					else
						m_xmlObj.InsertBefore(jm, m_xmlObj.ChildNodes.Item(0));
				}
				else m_xmlObj.AppendChild(jm);
				return true;
			}
			catch(Exception xcp)
			{
				m_strLastError = xcp.Message;
				return false;
			}
		}
		/// <summary>
		/// Each double setter follows the pattern, with predecessors growing by one tag each time:
		/// Cena follows Numer, Nazwa or JednostkaMiary.
		/// </summary>
		public bool PutCena(double dCena)
		{
			try 
			{
				XmlElement cena = m_xmlDoc.CreateElement(TAG_CENA);
				// double.ToString() uses the current culture, so under a comma culture 12.5 prints
				// as "12,5"; the Replace turns it into "12.5". The Get methods rely on this dot
				// form.
				cena.InnerText = dCena.ToString().Replace(',', '.');
				if(m_xmlObj.ChildNodes.Count > 0)
				{
					// Example: children [Numer, Nazwa, Ilosc] leave nodePoprzedni at Nazwa, so
					// Cena is inserted before Ilosc, keeping the tag order.
					XmlNode nodePoprzedni = null;
					for(int x=0; x<m_xmlObj.ChildNodes.Count; ++x)
					{
						switch(m_xmlObj.ChildNodes.Item(x).Name)
						{
							case TAG_NUMER:
							case TAG_NAZWA:
							case TAG_JEDNOSTKAMIARY:
								nodePoprzedni = m_xmlObj.ChildNodes.Item(x);
								break;

							case TAG_CENA:
								m_xmlObj.ChildNodes.Item(x).InnerText = cena.InnerText;
								return true;
						}
					}
					if(nodePoprzedni != null)
						m_xmlObj.InsertAfter(cena, nodePoprzedni);
					else
						m_xmlObj.InsertBefore(cena, m_xmlObj.ChildNodes.Item(0));
				}
				else m_xmlObj.AppendChild(cena);
				return true;
			}
			catch(Exception xcp)
			{
				m_strLastError = xcp.Message;
				return false;
			}
		}
		/// <summary>
		/// Ilosc goes after the last of Numer, Nazwa, JednostkaMiary or Cena; its value is written
		/// in dot form like Cena.
		/// </summary>
		public bool PutIlosc(double dIlosc)
		{
			try 
			{
				XmlElement ilosc = m_xmlDoc.CreateElement(TAG_ILOSC);
				// Example: 3,25 under a comma culture is stored as "3.25".
				ilosc.InnerText = dIlosc.ToString().Replace(',', '.');
				if(m_xmlObj.ChildNodes.Count > 0)
				{
					XmlNode nodePoprzedni = null;
					for(int x=0; x<m_xmlObj.ChildNodes.Count; ++x)
					{
						switch(m_xmlObj.ChildNodes.Item(x).Name)
						{
							case TAG_NUMER:
							case TAG_NAZWA:
							case TAG_JEDNOSTKAMIARY:
							case TAG_CENA:
								nodePoprzedni = m_xmlObj.ChildNodes.Item(x);
								break;

							case TAG_ILOSC:
								m_xmlObj.ChildNodes.Item(x).InnerText = ilosc.InnerText;
								return true;
						}
					}
					if(nodePoprzedni != null)
						m_xmlObj.InsertAfter(ilosc, nodePoprzedni);
					else
						m_xmlObj.InsertBefore(ilosc, m_xmlObj.ChildNodes.Item(0));
				}
				else m_xmlObj.AppendChild(ilosc);
				return true;
			}
			catch(Exception xcp)
			{
				m_strLastError = xcp.Message;
				return false;
			}
		}
		/// <summary>
		/// Wartosc comes after Ilosc and earlier tags; its value is stored as given and is not
		/// computed here from Cena and Ilosc.
		/// </summary>
		public bool PutWartosc(double dWartosc)
		{
			try 
			{
				XmlElement wartosc = m_xmlDoc.CreateElement(TAG_WARTOSC);
				wartosc.InnerText = dWartosc.ToString().Replace(',', '.');
				if(m_xmlObj.ChildNodes.Count > 0)
				{
					XmlNode nodePoprzedni = null;
					for(int x=0; x<m_xmlObj.ChildNodes.Count; ++x)
					{
						switch(m_xmlObj.ChildNodes.Item(x).Name)
						{
							case TAG_NUMER:
							case TAG_NAZWA:
							case TAG_JEDNOSTKAMIARY:
							case TAG_CENA:
							case TAG_ILOSC:
								nodePoprzedni = m_xmlObj.ChildNodes.Item(x);
								break;

							case TAG_WARTOSC:
								m_xmlObj.ChildNodes.Item(x).InnerText = wartosc.InnerText;
								return true;
						}
					}
					if(nodePoprzedni != null)
						m_xmlObj.InsertAfter(wartosc, nodePoprzedni);
					else
						m_xmlObj.InsertBefore(wartosc, m_xmlObj.ChildNodes.Item(0));
				}
				else m_xmlObj.AppendChild(wartosc);
				return true;
			}
			catch(Exception xcp)
			{
				m_strLastError = xcp.Message;
				return false;
			}
		}
		/// <summary>
		/// StawkaKz is placed after Wartosc and earlier tags, in dot decimal form.
		/// </summary>
		public bool PutStawkaKz(double dStawkaKz)
		{
			try 
			{
				XmlElement stawkaKz = m_xmlDoc.CreateElement(TAG_STAWKAKZ);
				stawkaKz.InnerText = dStawkaKz.ToString().Replace(',', '.');
				if(m_xmlObj.ChildNodes.Count > 0)
				{
					XmlNode nodePoprzedni = null;
					for(int x=0; x<m_xmlObj.ChildNodes.Count; ++x)
					{
						switch(m_xmlObj.ChildNodes.Item(x).Name)
						{
							case TAG_NUMER:
							case TAG_NAZWA:
							case TAG_JEDNOSTKAMIARY:
							case TAG_CENA:
							case TAG_ILOSC:
							case TAG_WARTOSC:
								nodePoprzedni = m_xmlObj.ChildNodes.Item(x);
								break;

							case TAG_STAWKAKZ:
								m_xmlObj.ChildNodes.Item(x).InnerText = stawkaKz.InnerText;
								return true;
						}
					}
					if(nodePoprzedni != null)
						m_xmlObj.InsertAfter(stawkaKz, nodePoprzedni);
					else
						m_xmlObj.InsertBefore(stawkaKz, m_xmlObj.ChildNodes.Item(0));
				}
				else m_xmlObj.AppendChild(stawkaKz);
				return true;
			}
			catch(Exception xcp)
			{
				m_strLastError = xcp.Message;
				return false;
			}
		}
		/// <summary>
		/// CenaKz is placed after StawkaKz and all earlier numeric and text tags.
		/// </summary>
		public bool PutCenaKz(double dCenaKz)
		{
			try 
			{
				XmlElement cenaKz = m_xmlDoc.CreateElement(TAG_CENAKZ);
				cenaKz.InnerText = dCenaKz.ToString().Replace(',', '.');
				if(m_xmlObj.ChildNodes.Count > 0)
				{
					XmlNode nodePoprzedni = null;
					for(int x=0; x<m_xmlObj.ChildNodes.Count; ++x)
					{
						switch(m_xmlObj.ChildNodes.Item(x).Name)
						{
							case TAG_NUMER:
							case TAG_NAZWA:
							case TAG_JEDNOSTKAMIARY:
							case TAG_CENA:
							case TAG_ILOSC:
							case TAG_WARTOSC:
							case TAG_STAWKAKZ:
								nodePoprzedni = m_xmlObj.ChildNodes.Item(x);
								break;

							case TAG_CENAKZ:
								m_xmlObj.ChildNodes.Item(x).InnerText = cenaKz.InnerText;
								return true;
						}
					}
					if(nodePoprzedni != null)
						m_xmlObj.InsertAfter(cenaKz, nodePoprzedni);
					else
						m_xmlObj.InsertBefore(cenaKz, m_xmlObj.ChildNodes.Item(0));
				}
				else m_xmlObj.AppendChild(cenaKz);
				return true;
			}
			catch(Exception xcp)
			{
				m_strLastError = xcp.Message;
				return false;
			}
		}
		/// <summary>
		/// Indeks is stored as text, after CenaKz or the last earlier tag present.
		/// </summary>
		public bool PutIndeks(string strIndeks)
		{
			try 
			{
				XmlElement indeks = m_xmlDoc.CreateElement(TAG_INDEKS);
				indeks.InnerText = strIndeks;
				if(m_xmlObj.ChildNodes.Count > 0)
				{
					XmlNode nodePoprzedni = null;
					for(int x=0; x<m_xmlObj.ChildNodes.Count; ++x)
					{
						switch(m_xmlObj.ChildNodes.Item(x).Name)
						{
							case TAG_NUMER:
							case TAG_NAZWA:
							case TAG_JEDNOSTKAMIARY:
							case TAG_CENA:
							case TAG_ILOSC:
							case TAG_WARTOSC:
							case TAG_STAWKAKZ:
							case TAG_CENAKZ:
								nodePoprzedni = m_xmlObj.ChildNodes.Item(x);
								break;

							case TAG_INDEKS:
								m_xmlObj.ChildNodes.Item(x).InnerText = indeks.InnerText;
								return true;
						}
					}
					if(nodePoprzedni != null)
						m_xmlObj.InsertAfter(indeks, nodePoprzedni);
					else
						m_xmlObj.InsertBefore(indeks, m_xmlObj.ChildNodes.Item(0));
				}
				else m_xmlObj.AppendChild(indeks);
				return true;
			}
			catch(Exception xcp)
			{
				m_strLastError = xcp.Message;
				return false;
			}
		}
		/// <summary>
		/// Writes the TypIndeksu element, placed after Indeks or the last earlier tag present.
		/// </summary>
		public bool PutTypIndeksu(string strIndeks)
		{
			try 
			{
				XmlElement typ = m_xmlDoc.CreateElement(TAG_TYPINDEKSU);
				// The string is stored exactly as passed; no check against known index types is
				// done here.
				typ.InnerText = strIndeks;
				if(m_xmlObj.ChildNodes.Count > 0)
				{
					XmlNode nodePoprzedni = null;
					for(int x=0; x<m_xmlObj.ChildNodes.Count; ++x)
					{
						switch(m_xmlObj.ChildNodes.Item(x).Name)
						{
							case TAG_NUMER:
							case TAG_NAZWA:
							case TAG_JEDNOSTKAMIARY:
							case TAG_CENA:
							case TAG_ILOSC:
							case TAG_WARTOSC:
							case TAG_STAWKAKZ:
							case TAG_CENAKZ:
							case TAG_INDEKS:
								nodePoprzedni = m_xmlObj.ChildNodes.Item(x);
								break;

							case TAG_TYPINDEKSU:
								m_xmlObj.ChildNodes.Item(x).InnerText = typ.InnerText;
								return true;
						}
					}
					if(nodePoprzedni != null)
						m_xmlObj.InsertAfter(typ, nodePoprzedni);
					else
						m_xmlObj.InsertBefore(typ, m_xmlObj.ChildNodes.Item(0));
				}
				else m_xmlObj.AppendChild(typ);
				return true;
			}
			catch(Exception xcp)
			{
				m_strLastError = xcp.Message;
				return false;
			}
		}
		/// <summary>
		/// IndeksDostawcy follows TypIndeksu and all earlier tags.
		/// </summary>
		public bool PutIndeksDostawcy(string strIndeksDostawcy)
		{
			try 
			{
				XmlElement indeks = m_xmlDoc.CreateElement(TAG_INDEKS_DOSTAWCY);
				indeks.InnerText = strIndeksDostawcy;
				if(m_xmlObj.ChildNodes.Count > 0)
				{
					XmlNode nodePoprzedni = null;
					for(int x=0; x<m_xmlObj.ChildNodes.Count; ++x)
					{
						switch(m_xmlObj.ChildNodes.Item(x).Name)
						{
							case TAG_NUMER:
							case TAG_NAZWA:
							case TAG_JEDNOSTKAMIARY:
							case TAG_CENA:
							case TAG_ILOSC:
							case TAG_WARTOSC:
							case TAG_STAWKAKZ:
							case TAG_CENAKZ:
							case TAG_INDEKS:
							case TAG_TYPINDEKSU:
								nodePoprzedni = m_xmlObj.ChildNodes.Item(x);
								break;

							case TAG_INDEKS_DOSTAWCY:
								m_xmlObj.ChildNodes.Item(x).InnerText = indeks.InnerText;
								return true;
						}
					}
					if(nodePoprzedni != null)
						m_xmlObj.InsertAfter(indeks, nodePoprzedni);
					else
						m_xmlObj.InsertBefore(indeks, m_xmlObj.ChildNodes.Item(0));
				}
				else m_xmlObj.AppendChild(indeks);
				return true;
			}
			catch(Exception xcp)
			{
				m_strLastError = xcp.Message;
				return false;
			}
		}
		/// <summary>
		/// KodDostawcy is last in the order, so it follows any recognised sibling; children with
		/// unknown names are skipped when looking for a predecessor.
		/// </summary>
		public bool PutKodDostawcy(string strKodDostawcy)
		{
			try 
			{
				XmlElement dostawca = m_xmlDoc.CreateElement(TAG_KOD_DOSTAWCY);
				dostawca.InnerText = strKodDostawcy;
				if(m_xmlObj.ChildNodes.Count > 0)
				{
					XmlNode nodePoprzedni = null;
					for(int x=0; x<m_xmlObj.ChildNodes.Count; ++x)
					{
						switch(m_xmlObj.ChildNodes.Item(x).Name)
						{
							case TAG_NUMER:
							case TAG_NAZWA:
							case TAG_JEDNOSTKAMIARY:
							case TAG_CENA:
							case TAG_ILOSC:
							case TAG_WARTOSC:
							case TAG_STAWKAKZ:
							case TAG_CENAKZ:
							case TAG_INDEKS:
							case TAG_TYPINDEKSU:
							case TAG_INDEKS_DOSTAWCY:
								// Example: children [Numer, Cena, IndeksDostawcy] leave
								// nodePoprzedni at IndeksDostawcy, so KodDostawcy is placed after
								// it, at the end.
								nodePoprzedni = m_xmlObj.ChildNodes.Item(x);
								break;

							case TAG_KOD_DOSTAWCY:
								m_xmlObj.ChildNodes.Item(x).InnerText = dostawca.InnerText;
								return true;
						}
					}
					if(nodePoprzedni != null)
						m_xmlObj.InsertAfter(dostawca, nodePoprzedni);
					else
						m_xmlObj.InsertBefore(dostawca, m_xmlObj.ChildNodes.Item(0));
				}
				else m_xmlObj.AppendChild(dostawca);
				return true;
			}
			catch(Exception xcp)
			{
				m_strLastError = xcp.Message;
				return false;
			}
		}

		/// <summary>
		/// Returns 0 both for a stored ID of 0 and when the ID attribute is missing or unparsable,
		/// so the return value alone cannot tell these apart.
		/// </summary>
		public uint GetID()
		{
			try 
			{
				// A missing attribute makes GetNamedItem return null, so reading InnerText throws;
				// the catch turns that into 0.
				return Convert.ToUInt32(m_xmlObj.Attributes.GetNamedItem(ATT_ID).InnerText);
			}
			catch(Exception xcp)
			{
				m_strLastError = xcp.Message;
				return 0;
			}
		}
		/// <summary>
		/// Falls back to LMEType.Other when the Typ attribute is missing or its conversion throws.
		/// </summary>
		public LMEType GetLMEType()
		{
			try 
			{
				return ConvertString2LMEType(m_xmlObj.Attributes.GetNamedItem(ATT_TYP).InnerText);
			}
			catch(Exception xcp)
			{
				m_strLastError = xcp.Message;
				return LMEType.Other;
			}
		}
		/// <summary>
		/// Returns 0 if Numer is absent or is not an integer text.
		/// </summary>
		public int GetNumer()
		{
			try 
			{
				// GetElementsByTagName searches all descendants, not only direct children, and
				// Item(0) takes the first match in document order; Item(0) is null when there is
				// none, which throws and ends in the catch.
				return Convert.ToInt32( ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_NUMER).Item(0).InnerText );
			}
			catch(Exception xcp)
			{
				m_strLastError = xcp.Message;
				return 0;
			}
		}
		/// <summary>
		/// Text getters return an empty string when the element is missing, the same as a stored
		/// empty value.
		/// </summary>
		public string GetNazwa()
		{
			try 
			{
				return ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_NAZWA).Item(0).InnerText;
			}
			catch(Exception xcp)
			{
				m_strLastError = xcp.Message;
				return "";
			}
		}
		public string GetJednostkaMiary()
		{
			try 
			{
				return ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_JEDNOSTKAMIARY).Item(0).InnerText;
			}
			catch(Exception xcp)
			{
				m_strLastError = xcp.Message;
				return "";
			}
		}
		/// <summary>
		/// Numeric getters return 0.0 when the element is missing or does not parse.
		/// </summary>
		public double GetCena()
		{
			try 
			{
				return Convert.ToDouble( ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_CENA).Item(0).InnerText.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
			}
			catch(Exception xcp)
			{
				m_strLastError = xcp.Message;
				return 0.0;
			}
		}
		public double GetIlosc()
		{
			try 
			{
				return Convert.ToDouble( ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_ILOSC).Item(0).InnerText.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
			}
			catch(Exception xcp)
			{
				m_strLastError = xcp.Message;
				return 0.0;
			}
		}
		public double GetWartosc()
		{
			try 
			{
				return Convert.ToDouble( ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_WARTOSC).Item(0).InnerText.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
			}
			catch(Exception xcp)
			{
				m_strLastError = xcp.Message;
				return 0.0;
			}
		}
		public double GetStawkaKz()
		{
			try 
			{
				return Convert.ToDouble( ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_STAWKAKZ).Item(0).InnerText.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
			}
			catch(Exception xcp)
			{
				m_strLastError = xcp.Message;
				return 0.0;
			}
		}
		public double GetCenaKz()
		{
			try 
			{
				return Convert.ToDouble( ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_CENAKZ).Item(0).InnerText.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
			}
			catch(Exception xcp)
			{
				m_strLastError = xcp.Message;
				return 0.0;
			}
		}
		/// <summary>
		/// Returns the Indeks text as stored by PutIndeks, or an empty string if none is found.
		/// </summary>
		public string GetIndeks()
		{
			try
			{
				return ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_INDEKS).Item(0).InnerText;
			}
			catch(Exception xcp)
			{
				m_strLastError = xcp.Message;
				return "";
			}
		}
		public string GetTypIndeksu()
		{
			try
			{
				return ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_TYPINDEKSU).Item(0).InnerText;
			}
			catch(Exception xcp)
			{
				m_strLastError = xcp.Message;
				return "";
			}
		}
		/// <summary>
		/// Same lookup as GetIndeks, for the KodDostawcy element.
		/// </summary>
		public string GetKodDostawcy()
		{
			try
			{
				return ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_KOD_DOSTAWCY).Item(0).InnerText;
			}
			catch(Exception xcp)
			{
				m_strLastError = xcp.Message;
				return "";
			}
		}
		public string GetIndeksDostawcy()
		{
			try
			{
				return ((XmlElement)m_xmlObj).GetElementsByTagName(TAG_INDEKS_DOSTAWCY).Item(0).InnerText;
			}
			catch(Exception xcp)
			{
				m_strLastError = xcp.Message;
				return "";
			}
		}
	}
}
