/*
 * Encrypts a string with DES into Base64 text and decrypts it back. Both methods turn the key and
 * IV strings into bytes with UTF-8 and use the algorithm's default mode and padding, so a value
 * only round-trips with the same key and IV.
 */
using System.Security.Cryptography;
using System.Text;

namespace Ms.Common
{
    /// <summary>
    /// DES算法的加密解密类
    /// </summary>
    public class DesEncryption
    {
        /// <summary>
        /// 加密：使用DES算法
        /// </summary>
        public static string Encrypt(string plainText, string key = "defaults", string iv = "defaults")
        {
            using MemoryStream ms = new();
            using var des = DES.Create();
            // DES takes exactly 8 bytes for both key and IV; a string whose UTF-8 form has another
            // length makes these setters throw.
            des.Key = Encoding.UTF8.GetBytes(key);
            des.IV = Encoding.UTF8.GetBytes(iv);
            using (var cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write))
            {
                using (StreamWriter sw = new StreamWriter(cs))
                {
                    sw.Write(plainText);
                }
            }
            // Read only after the using blocks close, because closing the CryptoStream writes the
            // final padded block.
            return Convert.ToBase64String(ms.ToArray());
        }
        /// <summary>
        /// 解密：使用DES算法
        /// </summary>
        public static string Decrypt(string cipherText, string key = "defaults", string iv = "defaults")
        {
            using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(cipherText)))
            {
                using var des = DES.Create();
                des.Key = Encoding.UTF8.GetBytes(key);
                des.IV = Encoding.UTF8.GetBytes(iv);
                using (var cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Read))
                {
                    using (StreamReader sr = new StreamReader(cs))
                    {
                        return sr.ReadToEnd();
                    }
                }
            }

        }
    }
}
