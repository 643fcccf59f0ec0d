/*
 * Dequeues from a named queue into an action that takes bytes, text or a typed value.
 */
using Ms.Data;

namespace Ms.PubSub;
//
// Summary:
//     工作者
public interface ICommonWorker : IDisposable
{
    Task<ApiResult> Dequeue(string name, Action<byte[]> action);
    Task<ApiResult> Dequeue(string name, Action<string> action);
    Task<ApiResult> Dequeue<T>(string name, Action<T> action);
}
