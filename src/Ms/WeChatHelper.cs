/*
 * Checks a request signature by sorting token, timestamp and nonce with the default string
 * comparison, joining them, SHA-1 hashing the result and comparing the lowercase hex digest with
 * the given signature.
 */
using System.Security.Cryptography;
using System.Text;

namespace Ms;

public class WeChatHelper
{
    public static bool CheckSignature(string token, string signature, string timestamp, string nonce)
    {
        // An empty signature, timestamp or nonce fails at once; token is not checked.
        if (string.IsNullOrEmpty(signature) || string.IsNullOrEmpty(timestamp) || string.IsNullOrEmpty(nonce))
            return false;

        string[] array = [token, timestamp, nonce];
        Array.Sort(array);
        return SHA1_Hash(string.Join("", array)).ToLower() == signature;
    }

    public static string SHA1_Hash(string str_sha1_in)
    {
        using var sha1 = SHA1.Create();
        var bytes_sha1_in = Encoding.Default.GetBytes(str_sha1_in);
        var bytes_sha1_out = sha1.ComputeHash(bytes_sha1_in);
        // Gives 40 uppercase hex characters with no dashes; CheckSignature lowercases them before
        // comparing.
        return BitConverter.ToString(bytes_sha1_out).Replace("-", "");
    }
}
