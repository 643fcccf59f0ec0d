/*
 * Static AES helpers that encrypt and decrypt text in ECB mode with PKCS7 padding. The methods
 * come in groups that differ only in how the key and ciphertext are written as text: Base64 key
 * and Base64 ciphertext, hex key and hex ciphertext, or a raw UTF-8 key with Base64 ciphertext.
 * Nothing is shared between calls, because each method builds and configures its own cipher
 * object. After decoding, every key must be 16, 24 or 32 bytes long, or assigning it to the cipher
 * throws.
 */
namespace Ms;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES加密方式
/// <para>1、必须是128位(即字节数是16)，24位（字节数是24），32位（字节数是32）格式的秘钥字符串</para>
/// <para>2、秘钥字符串必须由数值(0-9)和字母(a-z  A-Z)组成</para>
/// </summary>
public class AesHelper : AsymmetricAlgorithm
{
    /// <summary>
    /// AES算法解密
    /// </summary>
    /// <param name="toDecrypt">要解密的字符串</param>
    /// <param name="key">秘钥字符串</param>
    /// <returns>返回已解密的字符串</returns>
    public static string AES_Decrypt(string toDecrypt, string key)
    {
        // The key text is Base64, so a 16-byte key arrives as a 24-character string.
        byte[] keyArray = Convert.FromBase64String(key);
        // The ciphertext is also Base64, which is the format AES_Encrypt produces.
        byte[] toEncryptArray = Convert.FromBase64String(toDecrypt);

        // ECB mode encrypts each 16-byte block on its own and uses no IV, so only the key has to
        // match the encrypting side.
        RijndaelManaged rDel = new RijndaelManaged
        {
            Key = keyArray,
            Mode = CipherMode.ECB,
            Padding = PaddingMode.PKCS7,
        };
        ICryptoTransform cTransform = rDel.CreateDecryptor();
        // One TransformFinalBlock call decrypts the whole input and removes the PKCS7 padding. A
        // wrong key usually produces invalid padding, and the call then throws a
        // CryptographicException.
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

        return Encoding.UTF8.GetString(resultArray);
    }

    /// <summary>
    /// 将字符串转为字节数组
    /// </summary>
    /// <param name="hexString">字符串</param>
    /// <returns>字节数组</returns>
    public static byte[] HexStrToByte(string hexString)
    {
        // Spaces are removed first, so "0A 1B" and "0A1B" give the same bytes.
        hexString = hexString.Replace(" ", "");
        if (hexString.Length % 2 != 0)
        {
            hexString += " ";
        }

        byte[] returnBytes = new byte[hexString.Length / 2];
        for (int i = 0; i < returnBytes.Length; i++)
        {
            // Each two-character pair is parsed as one base-16 byte. For example, "1F" becomes
            // 0x1F.
            returnBytes[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 16);
        }

        return returnBytes;
    }

    /// <summary>
    /// 解密
    /// </summary>
    /// <param name="str">字符串</param>
    /// <param name="key">密钥</param>
    /// <returns></returns>
    public static string AesDecrypt(string str, string key)
    {
        // Null or empty input returns null instead of throwing.
        if (string.IsNullOrEmpty(str))
        {
            return null;
        }

        // The ciphertext is plain hex with no separators. Integer division drops a trailing odd
        // character.
        Byte[] toEncryptArray = new Byte[str.Length / 2];
        for (int i = 0; i < (str.Length / 2); i++)
        {
            toEncryptArray[i] = (byte)Convert.ToInt32(str.Substring(i * 2, 2), 16);
        }

        // The key is also hex, so 32 hex characters give a 16-byte AES-128 key.
        byte[] keyBytes = HexStrToByte(key);

        RijndaelManaged rDel = new RijndaelManaged
        {
            Key = keyBytes,
            Mode = CipherMode.ECB,
            Padding = PaddingMode.PKCS7,
        };
        ICryptoTransform cTransform = rDel.CreateDecryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

        return Encoding.UTF8.GetString(resultArray);
    }

    /// <summary>
    /// AES算法加密
    /// </summary>
    /// <param name="str">要加密的字符串</param>
    /// <param name="key">秘钥字符串</param>
    /// <returns>返回密文</returns>
    public static string AES_Encrypt(string str, string key)
    {
        // Null or empty input returns null rather than the ciphertext of an empty string.
        if (string.IsNullOrEmpty(str))
        {
            return null;
        }

        byte[] toEncryptArray = Encoding.UTF8.GetBytes(str);

        RijndaelManaged rDel = new RijndaelManaged
        {
            Key = Convert.FromBase64String(key),
            Mode = CipherMode.ECB,
            Padding = PaddingMode.PKCS7,
        };
        ICryptoTransform cTransform = rDel.CreateEncryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

        // PKCS7 always adds 1 to 16 bytes. A 5-byte plaintext therefore becomes 16 bytes of
        // ciphertext, and a 16-byte plaintext becomes 32.
        return Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }

    /// <summary>
    /// AES ECB 模式
    /// </summary>
    /// <param name="content"></param>
    /// <param name="aesKey"></param>
    /// <returns></returns>
    public static string AesEncryptECB(string content, string aesKey)
    {
        // The key string's UTF-8 bytes are used directly, so 16 ASCII characters give a 128-bit
        // key.
        var aesKeyBytes = Encoding.UTF8.GetBytes(aesKey);
        var contentBytes = Encoding.UTF8.GetBytes(content);
        ICryptoTransform ict;
        var aesProvider = new RijndaelManaged
        {
            Padding = PaddingMode.PKCS7,
            Mode = CipherMode.ECB,
            Key = aesKeyBytes,
            BlockSize = 128
        };
        ict = aesProvider.CreateEncryptor();
        var resultBuffer = ict.TransformFinalBlock(contentBytes, 0, contentBytes.Length);
        ict.Dispose();
        // The PKCS7 output is already a multiple of 16 bytes, so the length check inside leaves it
        // unchanged here.
        PadToMultipleOf(ref resultBuffer, 16); //补足16
        return Convert.ToBase64String(resultBuffer);
    }

    /// <summary>
    /// Rounds the array length up to the next multiple of pad, in place through ref.
    /// </summary>
    private static void PadToMultipleOf(ref byte[] src, int pad)
    {
        if (src.Length % pad != 0)
        {
            // Array.Resize zero-fills the added bytes. For example, length 20 with pad 16 becomes
            // (20/16+1)*16 = 32.
            Array.Resize(ref src, (src.Length / pad + 1) * pad);
        }
    }

    /// <summary>
    /// AES加密(无向量)
    /// </summary>
    /// <param name="plainText">明文字符串</param>
    /// <param name="key">密钥</param>
    /// <param name="iv">后续比上存在</param>
    /// <returns>密文字节数组</returns>
    public static byte[] Encrypt(string plainText, string key, string iv = "")
    {
        // Aes.Create defaults to PKCS7 padding, so this output matches the other encrypt methods
        // for the same key and text.
        using var aesAlg = Aes.Create();
        aesAlg.Mode = CipherMode.ECB;
        // The key is the raw UTF-8 bytes of the string. ECB needs no IV, so null is passed in its
        // place.
        using var encryptor = aesAlg.CreateEncryptor(Encoding.UTF8.GetBytes(key), null);
        var inputBuffers = Encoding.UTF8.GetBytes(plainText);
        return encryptor.TransformFinalBlock(inputBuffers, 0, inputBuffers.Length);
    }

    /// <summary>
    /// AES解密
    /// </summary>
    /// <param name="cipherText">密文字符串</param>
    /// <param name="key">密钥</param>
    /// <param name="iv">后续是否存在</param>
    /// <returns>返回解密后的字符串</returns>
    public static string Decrypt(string cipherText, string key, string iv = "")
    {
        // Both a null and an empty ciphertext raise ArgumentNullException.
        if (cipherText == null || cipherText.Length <= 0)
        {
            throw new ArgumentNullException(nameof(cipherText));
        }
        string? plaintext = null;

        // Create an Aes object
        // with the specified key.
        using (var aesAlg = Aes.Create())
        {
            aesAlg.Key = System.Text.Encoding.Default.GetBytes(key);
            aesAlg.Mode = CipherMode.ECB;

            // Create a decryptor to perform the stream transform.
            ICryptoTransform decryptor = aesAlg.CreateDecryptor();

            // Create the streams used for decryption.
            using (var msDecrypt = new MemoryStream(Convert.FromBase64String(cipherText)))
            {
                // Reading through the CryptoStream decrypts the Base64-decoded bytes and strips
                // the padding as the reader pulls data.
                using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                {
                    // StreamReader decodes as UTF-8 unless it finds a byte-order mark.
                    using (var srDecrypt = new StreamReader(csDecrypt))
                    {
                        // Read the decrypted bytes from the decrypting stream
                        // and place them in a string.
                        plaintext = srDecrypt.ReadToEnd();
                    }
                }
            }
        }
        return plaintext;
    }
    
}
