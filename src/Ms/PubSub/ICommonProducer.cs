/*
 * Puts messages onto named queues, each call asynchronously returning an ApiResult.
 */
using Ms.Data;

namespace Ms.PubSub;
//
// Summary:
//     生产者
public interface ICommonProducer : IDisposable
{
    Task<ApiResult> Enqueue(string name, byte[] data, bool durable);
    Task<ApiResult> Enqueue(string name, string data, bool durable);
    /// <summary>
    /// Overload for typed payloads.
    /// </summary>
    Task<ApiResult> Enqueue<TData>(string name, TData data, bool durable);
}
