/*
 * Lets one thread block until another thread delivers a response for a key. A waiter registers a
 * WaitingMessage under the key in a concurrent dictionary, can run an action first, then blocks on
 * its event until Set stores a response and signals it or the timeout passes. The entry is removed
 * and disposed in every outcome. Only one waiter can hold a key at a time, and Set for a key with
 * no waiter does nothing.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Ms;

/// <summary>
///     等待消息线程信号池
/// </summary>
/// <typeparam name="TKey">接收消息的key类型</typeparam>
/// <typeparam name="TResponse">返回消息结果类型</typeparam>
public class WaitingMessagePool<TKey, TResponse>
{
    #region ... Variables ...

    /// <summary>
    /// An entry exists only while a wait call for its key is running; the key pairs a waiter with
    /// the Set that answers it.
    /// </summary>
    private readonly ConcurrentDictionary<TKey, WaitingMessage> _waitingMessages;

    #endregion

    #region ... Constructors ...

    /// <summary>
    ///     创建
    /// </summary>
    /// <param name="comparer">查询的比较类</param>
    public WaitingMessagePool(IEqualityComparer<TKey> comparer = null)
    {
        // With no comparer the dictionary uses the default equality comparer for TKey.
        _waitingMessages =
            comparer != null ? new ConcurrentDictionary<TKey, WaitingMessage>(comparer) : new ConcurrentDictionary<TKey, WaitingMessage>();
    }

    #endregion

    /// <summary>
    ///     等待
    /// </summary>
    /// <param name="key">关键字</param>
    /// <param name="timeoutMilliseconds">超市时间</param>
    /// <param name="response">返回的消息</param>
    public bool Wait(TKey key, int timeoutMilliseconds, out TResponse response)
    {
        return WaitAction(key, null, null, timeoutMilliseconds, out response);
    }

    public bool Wait(TKey key, object tag, int timeoutMilliseconds, out TResponse response)
    {
        return WaitAction(key, tag, null, timeoutMilliseconds, out response);
    }

    /// <summary>
    ///     在等待前运行任务
    /// </summary>
    /// <param name="key"></param>
    /// <param name="tag"></param>
    /// <param name="taskAction"></param>
    /// <param name="timeoutMilliseconds"></param>
    /// <param name="response"></param>
    public bool WaitAction(TKey key, object tag, Action taskAction, int timeoutMilliseconds, out TResponse response)
    {
        response = default;

        var waitingMessage = new WaitingMessage { Tag = tag };
        // If the key is already being waited on, this call returns false at once without waiting
        // and leaves the existing waiter untouched.
        if (_waitingMessages.TryAdd(key, waitingMessage) == false) return false;

        // Registration comes before the action, so a response Set while the action is still
        // running is already captured by this entry.
        try
        {
            //先执行任务，再取消息
            taskAction?.Invoke();

            //仅取消息
            waitingMessage.WaitEvent.Wait(timeoutMilliseconds);

            // The wait's own return value is ignored and the state decides, so a timeout returns
            // false with response left at default.
            if (waitingMessage.State != WaitingMessageStates.ResponseReceived) return false;

            response = waitingMessage.Response;
            return true;
        }
        finally
        {
            // Removal runs before disposal in every outcome, including an exception from the
            // action, so the key is free for the next waiter and a late Set finds nothing.
            _waitingMessages.TryRemove(key, out _);
            waitingMessage.Dispose();
        }
    }

    /// <summary>
    ///     如果有执行，则继续等待
    /// </summary>
    public bool WaitFunc(TKey key, object tag, Func<bool> taskFunc, int timeoutMilliseconds, out TResponse response)
    {
        response = default;

        var waitingMessage = new WaitingMessage { Tag = tag };
        if (_waitingMessages.TryAdd(key, waitingMessage) == false) return false;

        try
        {
            //返回false则取消后面的等待
            var r = taskFunc?.Invoke() ?? true;
            // A null taskFunc counts as true; a false result skips the wait and returns false with
            // response left at default.
            if (r)
            {
                waitingMessage.WaitEvent.Wait(timeoutMilliseconds);

                if (waitingMessage.State != WaitingMessageStates.ResponseReceived) return false;

                response = waitingMessage.Response;
                return true;
            }

            return false;
        }
        finally
        {
            _waitingMessages.TryRemove(key, out _);
            waitingMessage.Dispose();
        }
    }


    /// <summary>
    ///     设置
    /// </summary>
    public void Set(TKey key, TResponse response)
    {
        // Response and State are written before the event is signalled, so the woken waiter reads
        // both.
        if (_waitingMessages.TryGetValue(key, out var waitingMessage))
        {
            waitingMessage.Response = response;
            waitingMessage.State = WaitingMessageStates.ResponseReceived;
            waitingMessage.WaitEvent.Set();
        }
    }

    /// <summary>
    ///     获取设置的Tag
    /// </summary>
    /// <param name="key"></param>
    public object GetTag(TKey key)
    {
        // An unknown key returns null.
        if (_waitingMessages.TryGetValue(key, out var waitingMessage)) return waitingMessage.Tag;

        return default;
    }

    private enum WaitingMessageStates
    {
        WaitingForResponse,

        Cancelled,

        ResponseReceived
    }

    #region --> 等待消息类

    /// <summary>
    /// One pending wait: the signal, the state, the delivered response and the caller's tag,
    /// disposed by the wait method that created it.
    /// </summary>
    private sealed class WaitingMessage : IDisposable
    {
        #region ... Properties ...

        public TResponse Response { get; set; }

        public ManualResetEventSlim WaitEvent { get; }

        /// <summary>
        /// 返回消息的状态
        /// </summary>
        public WaitingMessageStates State { get; set; }

        /// <summary>
        /// 附加属性，方便其他地方使用
        /// </summary>
        public object Tag { get; set; }

        #endregion

        #region ... Constructors ...

        public WaitingMessage()
        {
            WaitEvent = new ManualResetEventSlim(false);
            // Each message starts unsignalled and waiting, so only Set can move it to
            // ResponseReceived.
            State = WaitingMessageStates.WaitingForResponse;
        }

        public void Dispose()
        {
            WaitEvent?.Dispose();
        }

        #endregion
    }

    #endregion
}
