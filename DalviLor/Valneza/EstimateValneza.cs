using System;
using System.Xml;

namespace DalviLor.Valneza
{
	/// <summary>
	/// Summary description for Estimate.
	/// </summary>
	public class EstimateValneza : Estimate
	{
		#region Definicja stałych
		//tagi
		private const string TAG_NAKLAD_KOSZTORYSU = "naklad_kosztorysu";
		#endregion
		public EstimateValneza()
		{
		}

        protected override TalnoRo ReturnObject(XmlNode node)
        {
            try
            {
                // Tags the base class recognises take priority; naklad_kosztorysu is handled only
                // when the base returns null.
                TalnoRo obj = base.ReturnObject(node);
                if (obj != null) return obj;
                switch (node.Name)
                {
                    case TAG_NAKLAD_KOSZTORYSU:
                        NakladyKosztorysu ob = new NakladyKosztorysu(m_xmlDoc);
                        ob.Create(node);
                        return ob;
                    default:
                        return null;
                }
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return null;
            }

        }
        public EstimateValneza(System.Xml.XmlDocument xmlDoc) : base(xmlDoc)
        {

        }
        /// <summary>
        /// This shares the document and element with the passed estimate without copying, so
        /// changes made through either object show in both.
        /// </summary>
        public EstimateValneza(Estimate estimateObj)
        {
            this.m_xmlDoc = estimateObj.XmlDocument;
            this.m_xmlObj = estimateObj.EstimateXmlElement;
        }
		/// <summary>
		/// Wstawia naklady kosztorysu w wybranym miejscu wzgledem innych elementow kosztorysu (glownie pozycji)
		/// Jeżeli znajdzie więecj niz 1 element naklady kosztorysu to wstawi przed n-ty element(wg. kolejnosci w DOM)
        /// W przypadku braku wystarczającej ilości elementów, wstawi w miejsce ostatniego
		/// </summary>
		/// <param name="naklady"></param>
		/// <param name="nIdx"></param>
		/// <returns></returns>
		public bool InsertNaklady(NakladyKosztorysu naklady, int nIdx)
		{
			try
			{
				XmlNodeList xmlNl = ((XmlElement)this.m_xmlObj).GetElementsByTagName(TAG_NAKLAD_KOSZTORYSU);
				if (xmlNl.Count > 0)
				{
                    // nIdx at or past Count takes the PutNaklady path, after the last entry. nIdx
                    // is zero-based: for example, with 3 entries, 0 inserts before the first and 3
                    // puts after the last.
                    if(nIdx>=xmlNl.Count)
                    {
                        return PutNaklady(naklady);
                    }
                    else
                    {
                        // The list is built from descendants, so a nested match would not be a
                        // child of the estimate element and InsertBefore would throw, giving
                        // false.
                        this.m_xmlObj.InsertBefore(naklady.NakladyXmlElement, xmlNl.Item(nIdx));
                    }
				}
				else
				{
					return PutNaklady(naklady);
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
		/// Wstawia naklady kosztorysu w wybranym miejscu wzgledem innych elementow kosztorysu (glownie naklady kosztorysu)
		/// </summary>
		/// <param name="naklady"></param>
		/// <returns></returns>
		public bool PutNaklady(NakladyKosztorysu naklady)
		{
			try
			{
				XmlElement xmlElem = (XmlElement) naklady.NakladyXmlElement;
				if (m_xmlObj.ChildNodes.Count > 0)
				{
					XmlNode placeNode = null;
					// Only the last naklad_kosztorysu matters; the new entry goes straight after
					// it and before whatever follows it.
					for (int i = 0; i < m_xmlObj.ChildNodes.Count; i++)
					{
						switch (m_xmlObj.ChildNodes.Item(i).Name)
						{
							case TAG_NAKLAD_KOSZTORYSU:
								placeNode = m_xmlObj.ChildNodes.Item(i);
								break;
							default:
								break;
						}
					}
					if (placeNode!=null)//wstawiamy po innym elemencie
					{
						m_xmlObj.InsertAfter(xmlElem, placeNode);
					}
					else//wstawiamy w miejsce pierwszego elementu
					{
						// With no existing entry, the new one becomes the first child, ahead of
						// all other estimate items.
						m_xmlObj.InsertBefore(xmlElem, m_xmlObj.ChildNodes.Item(0));
					}
				}
				else
				{
					m_xmlObj.AppendChild(xmlElem);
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
		/// Zwraca obiekt NakladyKosztorysu z elementu naklad_kosztorysu o indeksie nIdx(od 0 liczy) (odnosi sie do elementow naklad_kosztorysu)
		/// Zwraca nulla jesli nIdx przekroczy liste naklady_kosztorysu.
		/// </summary>
		/// <param name="nIdx"></param>
		/// <returns></returns>
		public NakladyKosztorysu GetNaklady(int nIdx)
		{
			try
			{
				// Starting at -1 makes the first matching child index 0, so the locator index is
				// zero-based, unlike Surcharge.GetFeature(string).
				int n=-1;
				NakladyKosztorysu naklady = new NakladyKosztorysu(m_xmlDoc);
				foreach (XmlNode nodeTemp in this.m_xmlObj.ChildNodes)
				{
					if(nodeTemp.Name==TAG_NAKLAD_KOSZTORYSU)
					{
						n++;
						if(n==nIdx)
						{
							naklady.Create(nodeTemp);
							naklady.SetLocator(Locator, nIdx, TAG_NAKLAD_KOSZTORYSU);
							return naklady;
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
		/// Zwraca liczbę nakładów kosztorysu
		/// </summary>
		/// <returns></returns>
		public int GetNakladyCount()
		{
			try
			{				
				int count = 0;
				// Only direct children are counted, whereas InsertNaklady looks at every
				// descendant.
				foreach (XmlNode nodeTemp in this.m_xmlObj.ChildNodes)
				{
					if(nodeTemp.Name==TAG_NAKLAD_KOSZTORYSU)
					{
						count++;
					}
				}
				return count;
			}
			catch (Exception e)
			{
				m_strLastError = e.Message;
				return 0;
			}
		}

		
	}
}
