/*
 * Runs a delegate on a task from Task.Factory.StartNew and logs any exception it throws, so the
 * returned task completes normally instead of faulting. The result variants turn a thrown
 * exception into a failure ApiResult, so callers always get a value to inspect.
 */
namespace Ms;
using System.Threading.Tasks;
using Ms.Data;

/// <summary>
/// 多线程异步
/// </summary>
public static class AsyncHelper
{
    /// <summary>
    /// 不关心结果异步
    /// </summary>
    /// <param name="act"></param>
    /// <returns></returns>
    public static Task Run(Action act)
    {
        // The try/catch inside the task body keeps exceptions off the returned Task, so awaiting
        // it never rethrows what act threw.
        return Task.Factory.StartNew(() =>
        {
            try
            {
                act.Invoke();
            }
            catch(Exception e)
            {
                Logging.LogManager.Log.Exception(e, "");
            }
        });
    }

    /// <summary>
    /// 关心结果异步
    /// </summary>
    /// <param name="func"></param>
    /// <returns></returns>
    public static Task<ApiResult> RunForApiResult(Func<ApiResult> func)
    {
        return Task.Factory.StartNew<ApiResult>(() =>
        {
            try
            {
                return func.Invoke();
            }
            catch (Exception e)
            {
                Logging.LogManager.Log.Exception(e, "");
                // Any exception is logged and mapped to the shared ApiResult.Failed value.
                return ApiResult.Failed;
            }
            
        });
    }

    /// <summary>
    /// 关心结果异步
    /// </summary>
    /// <param name="func"></param>
    /// <returns></returns>
    public static Task<ApiResult<T>> RunForApiResult<T>(Func<ApiResult<T>> func)
    {
        return Task.Factory.StartNew<ApiResult<T>>(() =>
        {
            try 
            {
                return func.Invoke();
            }
            catch (Exception e)
            {
                Logging.LogManager.Log.Exception(e, "");
                // The caught exception is passed into ApiResult.Exception<T>, so the failure
                // result carries the exception itself.
                return ApiResult.Exception<T>(e);
            }
            
        });
    }
}
