/*
 * Base class for XML-backed data objects: it holds a shared XmlDocument, m_xmlDoc, and the element
 * the derived object wraps, m_xmlObj. It loads and saves the document either as plain XML or
 * through a symmetric cipher, and writes and reads the general Version and Namespace attributes
 * and the Vendor, Header and Description elements on the root. It also builds a positional XPath
 * locator for m_xmlObj and converts LME and column-type enums to and from their strings. Every
 * public operation catches exceptions, stores the message in m_strLastError, and returns false or
 * an error value instead of throwing.
 */
using System;
using System.Collections;
using System.Xml;
using System.Security.Cryptography;
using System.IO;
using System.Xml.Schema;
using System.Xml.XPath;

namespace DalviLor
{
    public abstract class TalnoRo
    {
        // For Summary class to replace Grouptype, PriceAdjustType(in pricetype and schedulerawdatatype), SubContractType, LaborChangeType etc
        public enum ColumnType
        {
            Detail,
            Combine,
            Simple,
            Other
        }

        // For ItemSummaryType and LabourRates: LabourRate, TradespersonTime, Crew
        public enum LMEType
        {
            /// <summary>
            /// Each member's value is the character code of its letter, so casting a member to char
            /// gives 'R', 'M' or 'S'; Other is -1 and matches no letter.
            /// </summary>
            Labour = (int)'R',
            Material = (int)'M',
            Equipment = (int)'S',
            Other = -1
        }

        /// <summary>
        /// The context node for an XPath query, plus prefix and namespace-URI arrays that
        /// GetNodeByXPath pairs by index, so strNamespaces must be at least as long as strPrefixes.
        /// </summary>
        protected struct NodeFindData
        {
            public XmlNode node;
            public string[] strPrefixes;
            public string[] strNamespaces;
        }

        /// <summary>
        /// GetVersion returns this on failure, so a stored version of 0 cannot be told apart from
        /// an error without checking LastError.
        /// </summary>
        protected const int DALVILOR_ERROR = 0;
        protected const string DALVILOR_STR_ERROR = "";

        // file's general attribute names
        protected const string ATT_VERSION			= "Version";
        protected const string ATT_NAMESPACE		= "Namespace";

        // file's general tag names
        protected const string TAG_VENDOR			= "Vendor";
        protected const string TAG_HEADER			= "Header";
        protected const string TAG_DESCRIPTION		= "Description";

        protected XmlDocument m_xmlDoc;
        protected XmlNode m_xmlObj;

        /// <summary>
        /// LoadEncrypted and SaveEncrypted both use this key and the IV below, so a file loads only
        /// if it was written with the same key, IV and algorithm.
        /// </summary>
        private byte[] key = {
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00};

        private byte[] IV={
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
            0x00, 0x00, 0x00, 0x00, 0x00, 0x00};

        /// <summary>
        /// Positional path for m_xmlObj, refreshed by BuildMyXPath or set directly by SetLocator.
        /// </summary>
        protected string m_strXPath = "/*";
        /// <summary>
        /// Holds the message of the most recent failure; successful calls do not clear it, so it
        /// may describe an earlier call.
        /// </summary>
        protected string m_strLastError = "";

        public XmlDocument XmlDocument
        {
            get
            {
                return m_xmlDoc;
            }
        }

        /// <summary>
        /// Rebuilt on every read, so a value from SetLocator survives here only while m_xmlObj is
        /// null.
        /// </summary>
        public string Locator
        {
            get
            {
                BuildMyXPath();
                return m_strXPath;
            }
        }

        public string LastError
        {
            get
            {
                return m_strLastError;
            }
        }

        public int IndexInParent
        {
            get
            {
                BuildMyXPath();
                int n1, n2;
                n1 = m_strXPath.LastIndexOf('[');
                n2 = m_strXPath.LastIndexOf(']');
                n1 = n1 + 1;
                if (n1 < 0 || n2 < 0)
                    return -1;
                return Convert.ToInt32(m_strXPath.Substring(n1, n2 - n1)) - 1;
            }
        }

        /// <summary>
        /// The new document has only an XML declaration and no root element; the Put methods for
        /// the root need DocumentElement, so they fail until a root is appended.
        /// </summary>
        protected TalnoRo()
        {
            m_xmlDoc = new XmlDocument();
            m_xmlDoc.AppendChild(m_xmlDoc.CreateXmlDeclaration("1.0", "utf-8", ""));
        }

        /// <summary>
        /// Replaces m_xmlDoc with a fresh, rootless document but leaves m_xmlObj pointing into the
        /// old one.
        /// </summary>
        virtual public bool Create()
        {
            try
            {
                m_xmlDoc = new XmlDocument();
                m_xmlDoc.AppendChild(m_xmlDoc.CreateXmlDeclaration("1.0", "utf-8", ""));
                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Refills the existing XmlDocument object when there is one, so references to it held
        /// elsewhere see the new content; after Reset a new one is created.
        /// </summary>
        public bool Load(string strFileName)
        {
            try
            {
                if (m_xmlDoc == null)
                    m_xmlDoc = new XmlDocument();
                else
                    m_xmlDoc.RemoveAll();
                m_xmlDoc.Load(strFileName);
                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// The file is decrypted into memory in 100-byte reads through a decrypting CryptoStream,
        /// and the memory stream is then rewound and parsed as XML.
        /// </summary>
        public bool LoadEncrypted(string strFileName)
        {
            FileStream fin = null;
            try
            {
                if (m_xmlDoc == null)
                    m_xmlDoc = new XmlDocument();
                else
                    m_xmlDoc.RemoveAll();

                fin = new FileStream(strFileName, FileMode.Open, FileAccess.Read);

                MemoryStream ms = new MemoryStream();
                ms.SetLength(0);

                fin.Seek(0, SeekOrigin.Begin);
                Byte[] bin = new Byte[100];
                long rdlen = 0;
                long total = fin.Length;
                int len;

                SymmetricAlgorithm des = SymmetricAlgorithm.Create();
                CryptoStream encStream = new CryptoStream(
                    ms, des.CreateDecryptor(key, IV),
                    CryptoStreamMode.Write);

                // Relies on fin.Length to know when the whole file has been read; rdlen counts the
                // bytes actually delivered by each Read.
                while (rdlen < total)
                {
                    len = fin.Read(bin, 0, 100);
                    encStream.Write(bin, 0, len);
                    rdlen = rdlen + len;
                }

                // Parsing starts from the beginning of the decrypted bytes, which the writes above
                // left at the end.
                ms.Seek(0, SeekOrigin.Begin);

                m_xmlDoc.Load(ms);

                encStream.Close();
                ms.Close();

                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
            finally
            {
                if (fin != null) fin.Close();
            }
        }

        /// <summary>
        /// Writes the whole document as plain XML, replacing any existing file.
        /// </summary>
        public bool Save(string strFileName)
        {
            try
            {
                m_xmlDoc.Save(strFileName);
                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }


        /// <summary>
        /// Serialises the document into memory and then streams it through an encrypting
        /// CryptoStream into the file, using the same key and IV that LoadEncrypted uses.
        /// </summary>
        public bool SaveEncrypted(string strFileName)
        {
            FileStream fout = null;
            try
            {
                MemoryStream ms = new MemoryStream(); 
                
                m_xmlDoc.Save(ms);

                // OpenOrCreate does not truncate, so SetLength(0) keeps bytes of a longer earlier
                // file from surviving past the new content.
                fout = new FileStream(strFileName,  FileMode.OpenOrCreate, FileAccess.Write);
                fout.SetLength(0);

                ms.Seek(0, SeekOrigin.Begin);

                SymmetricAlgorithm des = SymmetricAlgorithm.Create();
                CryptoStream encStream = new CryptoStream(
                    fout, des.CreateEncryptor(key, IV),
                    CryptoStreamMode.Write);

                CopyStreams(ms, encStream);

                // Closing the CryptoStream flushes its final block and also closes fout, so the
                // file is complete only after this line.
                encStream.Close();
                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
            finally
            {
                if (fout != null) fout.Close();
            }
        }

        /// <summary>
        /// Copies in 4096-byte chunks and pads a short final chunk with space bytes (0x20) up to
        /// 4096. For example, a 5000-byte document is read as 4096 and then 904 bytes, and 8192
        /// bytes are written. An exact multiple of 4096 gets no padding, and an empty document
        /// writes nothing.
        /// </summary>
        private void CopyStreams(MemoryStream fin, CryptoStream encStream)
        {

            const int READ_LENGTH = 4096;

            byte[] bin = new byte[READ_LENGTH];   

            long rdlen = 0;              
            long total = fin.Length;      
            int len;                       

            while (rdlen < total)
            {
                len = fin.Read(bin, 0, READ_LENGTH);
                if( len < READ_LENGTH )
                {
                    for (int i = len; i < READ_LENGTH; i++)
                    {
                        bin[i] = 0x20;
                    }
                    encStream.Write(bin, 0, READ_LENGTH); 
                }
                else
                {
                    encStream.Write(bin, 0, len); 
                }
                rdlen = rdlen + len;               
            }
        }

        /// <summary>
        /// After this m_xmlDoc is null: Load and LoadEncrypted create a new document, while Save
        /// and the Put and Get methods fail and return their error values.
        /// </summary>
        public void Reset()
        {
            if (m_xmlDoc != null)
            {
                m_xmlDoc.RemoveAll();
                m_xmlDoc = null;
            }
        }

        /// <summary>
        /// The number is written with '.' as the decimal mark whatever the culture, for example 2.5
        /// formatted as "2,5" under a comma culture is stored as "2.5"; GetVersion reverses this.
        /// </summary>
        public bool PutVersion(double dVersion)
        {
            try
            {
                XmlAttribute xmlAttribute = m_xmlDoc.CreateAttribute(ATT_VERSION);
                xmlAttribute.InnerText = dVersion.ToString().Replace(',', '.');
                // Re-parses the document from its own markup before the attribute is appended; the
                // same XmlDocument object is refilled, so the attribute created from it above can
                // still be appended, but nodes held from before this call, such as m_xmlObj, are
                // not part of the new tree.
                m_xmlDoc.LoadXml(m_xmlDoc.InnerXml);
                m_xmlDoc.DocumentElement.Attributes.Append(xmlAttribute);
                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        public bool PutNamespaceInfo(string strNamespaceInfo)
        {
            try
            {
                XmlAttribute xmlAttribute = m_xmlDoc.CreateAttribute(ATT_NAMESPACE);
                xmlAttribute.InnerText = strNamespaceInfo;
                m_xmlDoc.LoadXml(m_xmlDoc.InnerXml);
                m_xmlDoc.DocumentElement.Attributes.Append(xmlAttribute);
                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Only direct children of the root are checked. An existing Vendor has its text replaced;
        /// otherwise Vendor becomes the first child, since it comes first in the Vendor, Header,
        /// Description order these methods keep.
        /// </summary>
        public bool PutVendor(string strVendor)
        {
            try
            {
                XmlElement xmlCreated = m_xmlDoc.CreateElement(TAG_VENDOR);
                xmlCreated.InnerText = strVendor;
                if (m_xmlDoc.DocumentElement.ChildNodes.Count > 0)
                {
                    for (int i = 0; i < m_xmlDoc.DocumentElement.ChildNodes.Count; i++)
                    {
                        if (m_xmlDoc.DocumentElement.ChildNodes.Item(i).Name == TAG_VENDOR)
                        {
                            m_xmlDoc.DocumentElement.ChildNodes.Item(i).InnerText = strVendor;
                            return true;
                        }
                    }
                    m_xmlDoc.DocumentElement.InsertBefore(xmlCreated, m_xmlDoc.DocumentElement.ChildNodes.Item(0));
                }
                else
                {
                    m_xmlDoc.DocumentElement.AppendChild(xmlCreated);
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
        /// Header goes right after an existing Vendor, or first when there is none. For example,
        /// root children [Vendor, Body] become [Vendor, Header, Body].
        /// </summary>
        public bool PutHeader(string strHeader)
        {
            try
            {
                XmlElement xmlCreated = m_xmlDoc.CreateElement(TAG_HEADER);
                xmlCreated.InnerText = strHeader;
                if (m_xmlDoc.DocumentElement.ChildNodes.Count > 0)
                {
                    XmlNode nodeVendor = null;
                    for (int i = 0; i < m_xmlDoc.DocumentElement.ChildNodes.Count; i++)
                    {
                        switch (m_xmlDoc.DocumentElement.ChildNodes.Item(i).Name)
                        {
                            case TAG_VENDOR:
                                nodeVendor = m_xmlDoc.DocumentElement.ChildNodes.Item(i);
                                break;
                            case TAG_HEADER:
                                m_xmlDoc.DocumentElement.ChildNodes.Item(i).InnerText = strHeader;
                                return true;
                        }
                    }
                    if (nodeVendor != null)
                        m_xmlDoc.DocumentElement.InsertAfter(xmlCreated, nodeVendor);
                    else
                        m_xmlDoc.DocumentElement.InsertBefore(xmlCreated, m_xmlDoc.DocumentElement.ChildNodes.Item(0));
                }
                else
                {
                    m_xmlDoc.DocumentElement.AppendChild(xmlCreated);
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
        /// Description is placed after the last Vendor or Header met while scanning the root's
        /// direct children, or first when neither exists. For example, [Vendor, Header, Body]
        /// becomes [Vendor, Header, Description, Body].
        /// </summary>
        public bool PutDescriptionInfo(string strDescription)
        {
            try
            {
                XmlElement xmlCreated = m_xmlDoc.CreateElement(TAG_DESCRIPTION);
                xmlCreated.InnerText = strDescription;
                if (m_xmlDoc.DocumentElement.ChildNodes.Count > 0)
                {
                    XmlNode nodeHeader = null;
                    for (int i = 0; i < m_xmlDoc.DocumentElement.ChildNodes.Count; i++)
                    {
                        switch (m_xmlDoc.DocumentElement.ChildNodes.Item(i).Name)
                        {
                            case TAG_VENDOR:
                            case TAG_HEADER:
                                nodeHeader = m_xmlDoc.DocumentElement.ChildNodes.Item(i);
                                break;
                            case TAG_DESCRIPTION:
                                m_xmlDoc.DocumentElement.ChildNodes.Item(i).InnerText = strDescription;
                                return true;
                        }
                    }
                    if (nodeHeader != null)
                        m_xmlDoc.DocumentElement.InsertAfter(xmlCreated, nodeHeader);
                    else
                        m_xmlDoc.DocumentElement.InsertBefore(xmlCreated, m_xmlDoc.DocumentElement.ChildNodes.Item(0));
                }
                else
                {
                    m_xmlDoc.DocumentElement.AppendChild(xmlCreated);
                }
                return true;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return false;
            }
        }

        public virtual double GetVersion()
        {
            try
            {
                // Swaps the stored '.' for the current culture's decimal separator before parsing,
                // so "2.5" becomes "2,5" under a comma culture and parses as 2.5. A missing
                // attribute throws on InnerText and returns DALVILOR_ERROR.
                return Convert.ToDouble(m_xmlDoc.DocumentElement.Attributes.GetNamedItem(ATT_VERSION).InnerText.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator));
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return DALVILOR_ERROR;
            }
        }

        public virtual string GetNamespaceInfo()
        {
            try
            {
                return m_xmlDoc.DocumentElement.Attributes.GetNamedItem(ATT_NAMESPACE).InnerText;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return DALVILOR_STR_ERROR;
            }
        }

        /// <summary>
        /// These getters use GetElementsByTagName, which searches the whole subtree, so the first
        /// match in document order at any depth is returned, not only a direct child; a missing
        /// element returns DALVILOR_STR_ERROR.
        /// </summary>
        public virtual string GetVendor()
        {
            try
            {
                return m_xmlDoc.DocumentElement.GetElementsByTagName(TAG_VENDOR).Item(0).InnerText;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return DALVILOR_STR_ERROR;
            }
        }

        public virtual string GetHeader()
        {
            try
            {
                return m_xmlDoc.DocumentElement.GetElementsByTagName(TAG_HEADER).Item(0).InnerText;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return DALVILOR_STR_ERROR;
            }
        }

        public virtual string GetDescriptionInfo()
        {
            try
            {
                return m_xmlDoc.DocumentElement.GetElementsByTagName(TAG_DESCRIPTION).Item(0).InnerText;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return DALVILOR_STR_ERROR;
            }
        }

        /// <summary>
        /// Returns the first Description's text only if its parent's name contains strParentTagName
        /// anywhere as a substring, for example a parent named "ItemHeader" matches "Header".
        /// </summary>
        public string GetDescriptionInfo(string strParentTagName)
        {
            try
            {
                XmlNode xnParent;
                xnParent = m_xmlDoc.DocumentElement.GetElementsByTagName(TAG_DESCRIPTION).Item(0);
                if (-1 == xnParent.ParentNode.Name.LastIndexOf(strParentTagName))
                    return DALVILOR_STR_ERROR;
                else
                    return xnParent.InnerText;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return DALVILOR_STR_ERROR;
            }
        }

		//internal function to convert LME type to string
        protected string ConvertLME2String( LMEType lme )
        {
            // Any value other than the three named members, including undefined integers cast to
            // LMEType, maps to "Other".
            switch (lme)
            {
                case LMEType.Labour:
                    return ( "Labour" );
                case LMEType.Material:
                    return ( "Material" );
                case LMEType.Equipment:
                    return ( "Equipment" );
                default:
                    return ( "Other" );
            }
        }

		//internal function to convert string to LMEType
        protected LMEType ConvertString2LMEType(string strType)
        {

            // The match is case-sensitive: "labour", null or any other text gives LMEType.Other,
            // so the strings from ConvertLME2String round-trip.
            if (strType != null)
                switch (strType)
                {
                    case "Labour":
                        return LMEType.Labour;
                    case "Material":
                        return LMEType.Material;
                    case "Equipment":
                        return LMEType.Equipment;

                }
                return LMEType.Other;
        }

		//for CostSummaryTypeA13 and BreakdownTypeA14's colType attribute
		//0: Detail; 1: Combine; 2: Simple
        protected string ConvertColumnType2String(ColumnType type)
        {
            // ColumnType.Other is written as "Error", and "Error" reads back as Other through
            // ConvertString2ColumnType, so only the three named types keep their own names.
            switch( type )
            {
                case ColumnType.Detail:
                    return ( "Detail" );
                case ColumnType.Combine:
                    return ( "Combine" );
                case ColumnType.Simple:
                    return ( "Simple" );
                default:
                    return ( "Error" );
            }
        }

        /// <summary>
        /// The match is case-sensitive, and null or unknown text gives ColumnType.Other.
        /// </summary>
        protected ColumnType ConvertString2ColumnType(string strColType)
        {
            if (strColType != null)
                switch (strColType)
                {
                    case "Detail":
                        return ColumnType.Detail;
                    case "Combine":
                        return ColumnType.Combine;
                    case "Simple":
                        return ColumnType.Simple;
                }
            return ColumnType.Other;
        }

		//public functions
        // for V1->V2 conversion only.
        public void SetLocator(string strXPath, int nIdx, string strTagName)
        {
            nIdx = nIdx + 1;
            m_strXPath = strXPath + "/" + strTagName + "[" + nIdx.ToString() + "]";
        }

        //common functions	
        protected XmlNode GetNodeByXPath(NodeFindData findData, string strXPath)
        {
            // Registers each prefix with its namespace so that prefixed names in strXPath resolve,
            // then returns the first selected node, turned back into an XmlNode through
            // IHasXmlNode, which works because the navigator was created from an XmlNode. It
            // returns null when nothing matches or on any error.
            try
            {
                XPathNavigator xpNav;
                xpNav = findData.node.CreateNavigator();
                XmlNamespaceManager nsManager = new XmlNamespaceManager(xpNav.NameTable);
                for (int i = 0; i < findData.strPrefixes.Length; i++)
                    nsManager.AddNamespace(findData.strPrefixes[i], findData.strNamespaces[i]);
                XPathExpression xpExp;
                xpExp = xpNav.Compile(strXPath);
                xpExp.SetContext(nsManager);
                XPathNodeIterator xpIt;
                xpIt = xpNav.Select(xpExp);
                if (xpIt.MoveNext())
                {
                    xpNav = xpIt.Current;
                    return ((IHasXmlNode)xpNav).GetNode();
                }
                return null;
            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
                return null;
            }

        }

        protected virtual void BuildMyXPath()
        {
            try
            {
                if (m_xmlObj == null)
                    return;

                int n = 0;
                XmlNode node = m_xmlObj;
                XmlNode nodeTemp = node;
                ArrayList aryParents = new ArrayList();

                while (node.ParentNode != null)
                {
                    n = 1;
                    while (nodeTemp.PreviousSibling != null)
                    {
                        if (nodeTemp.PreviousSibling.Name == node.Name)
                            n++;
                        nodeTemp = nodeTemp.PreviousSibling;
                    }
                    aryParents.Add(n.ToString());
                    aryParents.Add(node.Name);
                    node = node.ParentNode;
                    nodeTemp = node;
                }

                m_strXPath = "/*";
                for (int i = aryParents.Count - 3; i >= 0; i--)
                {
                    m_strXPath += "/";
                    m_strXPath += aryParents[i];
                    // The second decrement moves from the name to its position, so each pass
                    // consumes one name and position pair.
                    i--;
                    m_strXPath += "[";
                    m_strXPath += aryParents[i];
                    m_strXPath += "]";
                }

            }
            catch (Exception e)
            {
                m_strLastError = e.Message;
            }
        }


        //Get file's namespace
        protected string GetNamespace(string strFileName)
        {
            // Returns the first attribute that starts with "urn:", checking only the first
            // attribute of each node in reading order; it returns an empty result when none
            // matches. With XmlResolver set to null, no external resources are fetched. Read
            // errors are not caught here, and the finally block only closes the reader.
            string strNamespace = "";
            XmlTextReader reader = new XmlTextReader(strFileName);
            try
            {
                reader.XmlResolver = null;
                while (reader.Read())
                    if (reader.HasAttributes)
                    {
                        strNamespace = reader.GetAttribute(0);
                        if (strNamespace.StartsWith("urn:"))
                            return strNamespace;
                    }
                return "";
            }
            finally
            {
                reader.Close();
            }
        }

        //Summary Interface 

        /// <summary>
        /// For special treatment by derived class
        /// </summary>
        virtual public Summary GetSummary()
        {
            // The base returns null and PutSummary returns false; derived types that override
            // these supply the summary handling.
            return null;
        }

        /// <summary>
        /// For special data-filling processing by derived class
        /// </summary>
        virtual public bool PutSummary(Summary sum)
        {
            return false;
        }


        //New functions
        //坐标删除当前节点
        virtual public bool Remove()
        {
            // Detaches m_xmlObj from its parent but keeps the reference, so the object still holds
            // the removed node. A null node or one without a parent throws inside the try and
            // returns false.
            try
            {
                m_xmlObj.ParentNode.RemoveChild( m_xmlObj);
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
