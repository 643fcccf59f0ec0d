/*
 * Registers a topic callback that receives bytes, text or a typed value, and asynchronously
 * returns an ApiResult.
 */
using Ms.Data;

namespace Ms.PubSub;
//
// Summary:
//     订阅者
public interface ICommonSubscriber : IDisposable
{
    Task<ApiResult> Subscribe(string topic, Action<byte[]> act);
    Task<ApiResult> Subscribe(string topic, Action<string> act);
    Task<ApiResult> Subscribe<T>(string topic, Action<T> act);
}
