/*
 * Converts values to bytes, and back from bytes or strings; also exposes an Encoding.
 */
using System.Text;

namespace Ms.Serializer;
//
// Summary:
//     数据序列化器
public interface IDataSerializer
{
    Encoding Encoding { get; }
    byte[] Serialize<T>(T data);
    byte[] Serialize(string data);
    T Deserialize<T>(byte[] data);
    T Deserialize<T>(string data);
}
