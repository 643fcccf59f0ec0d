/*
 * Converts values to and from bytes with a settable encoding, UTF-8 by default, passing the JSON
 * work to JsonHelper.
 */
using System.Text;

namespace Ms.Serializer;

public class JsonDataSerializer : IDataSerializer
{
    public Encoding Encoding { get; set; } = Encoding.UTF8;

    public byte[] Serialize<T>(T data)
    {
        // A string is encoded as it stands, not JSON-serialized, so abc becomes three bytes with
        // no surrounding quotes.
        if (data is string str) return Serialize(str);

        return JsonHelper.Serialize(data, Encoding);
    }

    public byte[] Serialize(string data)
    {
        return Encoding.GetBytes(data);
    }

    public T Deserialize<T>(byte[] data)
    {
        return JsonHelper.Deserialize<T>(data, Encoding);
    }

    public T Deserialize<T>(string data)
    {
        // This overload goes straight to JsonHelper, so the Encoding property plays no part.
        return JsonHelper.Deserialize<T>(data);
    }
}
