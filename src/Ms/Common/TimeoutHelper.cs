/*
 * Runs an action once after a delay unless it is cancelled first. Set starts a background task
 * that waits on a token owned by the returned TimeoutResult, and Clear cancels that token and then
 * disposes it. Cancel must come before Dispose, because Dispose nulls the source and a later
 * Cancel does nothing.
 */
using Ms.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Ms.Common
{
    /// <summary>
    /// 超时任务封装，请使用using或手动Dispose来回收资源
    /// </summary>
    public sealed class TimeoutResult : IDisposable
    {
        //基于cpu资源的原因cts尽量少创建，请复用
        private CancellationTokenSource _source;
        internal CancellationToken Token { get { return _source.Token; } }

        internal TimeoutResult()
        {
            _source = new CancellationTokenSource();
        }

        internal void Cancel()
        {
            try
            {
                if (_source != null && !_source.IsCancellationRequested)
                {
                    _source.Cancel();
                }
            }
            catch (Exception e)
            {
                LogManager.Log.Exception(e, "");
            }

        }

        public void Dispose()
        {
            try
            {
                _source?.Dispose();
            }
            catch { }

            // Nulling the source makes repeated Dispose calls and any later Cancel no-ops.
            _source = null;
        }

        ~TimeoutResult()
        {
            Dispose();
        }
    }

    public static class TimeoutHelper
    {
        /// <summary>
        /// 任务超时执行，为了效率cts的资源并没有释放，定时器内存会自动回收
        /// 如果超时，微软建议取消实现（不会有任何的弊端）
        /// </summary>
        /// <param name="action">超时后执行的行为</param>
        /// <param name="millisecond">设置超时时间</param>
        public static TimeoutResult Set(Action action, int millisecond)
        {
            TimeoutResult result = new TimeoutResult();
            // The token also goes to StartNew, so a result cleared before the task starts never
            // runs it. Cancelling during Task.Delay throws OperationCanceledException, which skips
            // the action silently; once the action has begun, cancelling no longer stops it.
            _ = Task.Factory.StartNew(async () =>
            {

                try
                {
                    await Task.Delay(millisecond, result.Token).ConfigureAwait(false);
                    action();
                }
                catch (OperationCanceledException) { }
                catch (Exception e)
                {
                    // Exceptions from the action are logged, not rethrown, since nothing awaits
                    // this task.
                    LogManager.Log.Exception(e, "");
                }
            }, result.Token);
            return result;
        }
        /// <summary>
        /// 清理计数器
        /// </summary>
        public static void Clear(TimeoutResult result)
        {
            result?.Cancel();
            result?.Dispose();
        }
    }
}
