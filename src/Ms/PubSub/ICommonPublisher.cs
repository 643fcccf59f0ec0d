/*
 * Publishes bytes, text or a typed value under a name, asynchronously returning an ApiResult.
 */
using Ms.Data;
using Ms.PubSub;

namespace Ms.PubSub;
//
// Summary:
//     发布者
public interface ICommonPublisher : IDisposable
{
    Task<ApiResult> Publish(string name, byte[] data, bool durable);
    Task<ApiResult> Publish(string name, string data, bool durable);
    Task<ApiResult> Publish<TData>(string name, TData data, bool durable);
}
