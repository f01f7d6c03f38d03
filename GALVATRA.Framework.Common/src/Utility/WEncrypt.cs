/*
 * Wraps one RC2 cipher per instance to turn strings into Base64 ciphertext and back. The
 * constructor fixes the IV and loads a key from web config, falling back to a literal key and
 * cutting it to 16 characters; the Key setter can replace it with a scrambled form of a given
 * string. The string Encrypt/Decrypt methods convert text with Encoding.Default and Base64, then
 * hand off to the byte-array methods, which run a CryptoStream over a MemoryStream. String
 * failures are logged and the input is returned unchanged, while byte-array failures are rethrown
 * with a message prefix.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using Winson.Framework.LogProviders;
using GALVATRA.Framework.Common.Utility;

namespace GALVATRA.Framework.Common.Utility
{
    /// <summary>
    /// 加密处理类
    /// </summary>
    public class WEncrypt
    {
        /// <summary>
        /// This is the requested key size in bits. Assigning rc2.Key afterwards sets KeySize from
        /// the actual key length, so a 16-character ASCII key keeps it at 128.
        /// </summary>
        private const int keySize = 128;
        private RC2CryptoServiceProvider rc2;

        /// <summary>
        /// Reads the Web.EncryptKey setting on every access; the constructor reads it twice.
        /// </summary>
        public string EncryptKey
        {
            get
            {
                return Tools.ReadWebConfig("Web.EncryptKey", "YOUR_KEY");
            }
        }

        /// <summary>
        /// 调用的方法
        /// </summary>
        private string m_UseClass = "WebFrame.Config.WEncrypt:";

        public WEncrypt()
        {
            rc2 = new RC2CryptoServiceProvider();
            rc2.KeySize = keySize;
            //向量
            string iv = "YOUR__IV";
            // RC2 works on 8-byte blocks, so the ASCII bytes of the IV must be exactly 8 long or
            // the assignment throws CryptographicException. Every instance uses this same fixed IV
            // for both directions.
            rc2.IV = Encoding.ASCII.GetBytes(iv);
            //密钥
            string strKey = null;
            // An empty configured key falls back to the literal key below.
            if (EncryptKey.Length > 0)
            {
                strKey = EncryptKey;
            }
            else
            {
                strKey = "YOUR_ENCRYPT_KEY";         //如果key为空，将使用的加密解密的key
            }
            // Truncating to 16 characters keeps the key within RC2's 5 to 16 byte range, since
            // ASCII maps each character to one byte; non-ASCII characters become '?'.
            if (strKey.Length > 16)
            {
                strKey = strKey.Substring(0, 16);
            }
            rc2.Key = Encoding.ASCII.GetBytes(strKey);
        }

        /// <summary>
        /// 取得密钥
        /// </summary>
        public string Key
        {
            get { return Encoding.ASCII.GetString(rc2.Key); }
            // Keys are scrambled before use: the first half of the characters is reversed with
            // letter case swapped, then the second half is appended in reverse order, e.g.
            // "abcDEF12" → "dCBA21FE". Length is kept after truncation to 16, and the getter
            // returns the scrambled key, not the value set. Null or empty values leave the key
            // unchanged.
            set
            {
                if (value == null || value.Length == 0) return;
                if (value.Length > 16) value = value.Substring(0, 16);
                StringBuilder strNewV = new StringBuilder();
                for (int i = 0; i < value.Length / 2; i++)
                {
                    if (char.IsLower(value, i))
                        strNewV.Insert(0, value.Substring(i, 1).ToUpper());
                    else
                        strNewV.Insert(0, value.Substring(i, 1).ToLower());
                }
                for (int i = value.Length - 1; i >= value.Length / 2; i--)
                {
                    strNewV.Append(value.Substring(i, 1));
                }
                rc2.Key = Encoding.ASCII.GetBytes(strNewV.ToString());
            }
        }
        /// <summary>
        /// Sets the class name passed to LogManage when the string methods fail; null restores the
        /// default text.
        /// </summary>
        public string UseClass
        {
            set
            {
                m_UseClass = value;
                if (m_UseClass == null) m_UseClass = "WebFrame.Config.WEncrypt:";
            }
        }

        /// <summary>
        /// 加密处理
        /// </summary>
        /// <param name="plainBytes"></param>
        /// <returns></returns>
        public byte[] Encrypt(byte[] plainBytes)
        {
            if (plainBytes == null) return null;
            ICryptoTransform encryptor = rc2.CreateEncryptor();
            MemoryStream msEncrypt = new MemoryStream();
            CryptoStream encStream = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write);
            try
            {
                encStream.Write(plainBytes, 0, plainBytes.Length);
                // FlushFinalBlock writes the padded last block; without it the output would be
                // short by up to one block.
                encStream.FlushFinalBlock();
                return msEncrypt.ToArray();
            }
            catch (Exception ex)
            {
                throw (new Exception("加密失败！"+ex.Message));
            }
            finally
            {
                msEncrypt.Close();
                encStream.Close();
            }
        }
        /// <summary>
        /// 解密处理
        /// </summary>
        /// <param name="cipherBytes"></param>
        /// <returns></returns>
        public byte[] Decrypt(byte[] cipherBytes)
        {
            if (cipherBytes == null) return null;

            ICryptoTransform decryptor = rc2.CreateDecryptor();

            MemoryStream msDecrypt = new MemoryStream(cipherBytes);
            CryptoStream decStream = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read);

            // Padded ciphertext is never shorter than its plaintext, so a buffer of the cipher
            // length always fits; Array.Resize then trims it to the number of bytes read.
            byte[] plainTextBytes = new byte[cipherBytes.Length];
            try
            {
                Array.Resize(ref plainTextBytes, decStream.Read(plainTextBytes, 0, plainTextBytes.Length));
                return plainTextBytes;
            }
            catch (Exception ex)
            {
                throw (new Exception("解密失败！" + ex.Message));
            }
            finally
            {
                msDecrypt.Close();
                decStream.Close();
            }
        }

        /// <summary>
        /// 加密处理，将字符转换为字节
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public string Encrypt(string text)
        {
            // Null and empty input are returned as they are, without encryption.
            if (text == null || text.Length == 0) return text;
            try
            {
                // Decrypt(string) decodes with the same Encoding.Default, which it must do to
                // restore the original text.
                byte[] aryEncrypt = Encoding.Default.GetBytes(text);
                byte[] cipherBytes = Encrypt(aryEncrypt);
                if (cipherBytes == null) return null;
                return Convert.ToBase64String(cipherBytes);
            }
            catch (Exception ex)
            {
                // On any failure the error is logged and the plaintext is returned unchanged.
                LogManage.OutputErrLog(ex, m_UseClass, GetType().ToString() + "/Encrypt(string)");
                return text;
            }
        }

        /// <summary>
        /// 解密处理，将字符转换为字节
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public string Decrypt(string text)
        {
            if (text == null || text.Length == 0) return text;
            try
            {
                // Input that is not valid Base64 throws here, and the catch below returns it
                // unchanged.
                byte[] aryDecrypt = Convert.FromBase64String(text);
                byte[] dPlainBytes = Decrypt(aryDecrypt);
                if (dPlainBytes == null) return null;
                // Trailing NUL characters are trimmed from the decoded text.
                return Encoding.Default.GetString(dPlainBytes).TrimEnd('\0');
            }
            catch (Exception ex)
            {
                LogManage.OutputErrLog(ex, m_UseClass, GetType().ToString() + "/Decrypt(string)");
                return text;
            }
        }
    }
}
