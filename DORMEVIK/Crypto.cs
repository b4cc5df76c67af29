/*
 * Encrypts and decrypts data files with a Rijndael cipher whose key is the MD5 hash of the shared
 * key string, encoded in a code page the caller chooses. Encrypt writes an encrypted copy beside
 * the source file. Decrypt returns the plaintext of such a file as a memory stream rewound to its
 * start. Both directions derive the same key only when given the same code page.
 */
using System.Text;
using System.Security.Cryptography;//System.Security.Cryptography.dll
using System.IO;

namespace DORMEVIK
{
    public class Crypto
    {
        public enum Mode
        {
            Binary,
            Text
        }

        /// <summary>
        /// Both Encrypt and Decrypt hash this string to get the cipher key, so changing it makes
        /// files encrypted earlier unreadable.
        /// </summary>
        public static string key = "<encryption-key>";
        /// <summary>
        /// ECB with PKCS7 enciphers each 16-byte block on its own, and padding always adds 1 to 16
        /// bytes: a 20-byte input becomes 32 bytes, and a 16-byte input also becomes 32.
        /// </summary>
        private static CipherMode cmode = CipherMode.ECB;
        private static PaddingMode pmode = PaddingMode.PKCS7;
        public static Stream Decrypt(string filename, Mode mode, int codePage)
        {
            byte[] keyArray = Encoding.GetEncoding(codePage).GetBytes(key);

            FileStream fsInput = new FileStream(filename, FileMode.Open, FileAccess.Read);

            RijndaelManaged rDel = new RijndaelManaged();

            MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
            // MD5 yields 16 bytes, so the cipher runs with a 128-bit key whatever the length of
            // the key string.
            keyArray = hashmd5.ComputeHash(Encoding.GetEncoding(codePage).GetBytes(key));
            hashmd5.Clear();

            rDel.Key = keyArray;
            rDel.Mode = cmode;
            rDel.Padding = pmode;

            ICryptoTransform cTransform = rDel.CreateDecryptor();
            CryptoStream cStream = new CryptoStream(fsInput, cTransform, CryptoStreamMode.Read);
            // The whole file is read in 1024-byte chunks until Read returns 0; the CryptoStream
            // removes the padding from the last block, and a wrong key or a damaged file can make
            // that final read throw.
            byte[] arr = new byte[1024];
            MemoryStream ms = new MemoryStream();
            int cntRead = 1;
            while (cntRead > 0)
            {
                cntRead = cStream.Read(arr, 0, arr.Length);
                ms.Write(arr, 0, cntRead);
            }
            cStream.Close();
            // Rewound so the caller reads the plaintext from its first byte.
            ms.Seek(0, SeekOrigin.Begin);
            return ms;
        }

        public static void Encrypt(string filename, int codePage)
        {
            byte[] keyArray = Encoding.GetEncoding(codePage).GetBytes(key);

            FileStream fsInput = new FileStream(filename, FileMode.Open, FileAccess.Read);

            // Output goes next to the input as the same name plus .enc and replaces any file
            // already there.
            FileStream fsOutput = new FileStream(filename + ".enc", FileMode.Create, FileAccess.Write);
            RijndaelManaged rDel = new RijndaelManaged();
            MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
            keyArray = hashmd5.ComputeHash(Encoding.GetEncoding(codePage).GetBytes(key));
            hashmd5.Clear();

            rDel.Key = keyArray;
            rDel.Mode = cmode;
            rDel.Padding = pmode;

            ICryptoTransform cTransform = rDel.CreateEncryptor();
            CryptoStream cStream = new CryptoStream(fsOutput, cTransform, CryptoStreamMode.Write);
            // The source is read as text and encoded again in the same code page, so what gets
            // enciphered is the text as that code page represents it.
            string text = new StreamReader(fsInput, Encoding.GetEncoding(codePage)).ReadToEnd();
            byte[] toEncryptArray = Encoding.GetEncoding(codePage).GetBytes(text);
            cStream.Write(toEncryptArray, 0, toEncryptArray.Length);
            // Writes the padded last block; without it the output would lack its final block and
            // Decrypt would fail on it.
            cStream.FlushFinalBlock();
            cStream.Close();
            fsInput.Close();
            fsOutput.Close();
        }
    }
}
