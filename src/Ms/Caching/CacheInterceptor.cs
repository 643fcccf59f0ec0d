/*
 * Castle interceptor that serves or clears cached results for methods marked with CacheAttribute.
 * Marked calls go to InterceptCache, which builds a key with GetKey and gets the cacher for the
 * attribute's region and database. It then either runs the method and removes the key, or returns
 * a stored value converted to the return type, or else runs the method and stores its result.
 * Task<T> results are awaited for storage and rewrapped through FromResult on a hit.
 */
using Castle.DynamicProxy;
using Microsoft.Extensions.Options;
using Ms.Auth;
using Ms.Extensions;
using Ms.Logging;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Ms.Caching
{
    public class CacheInterceptor : IInterceptor
    {
        private ILoginUser _loginUser;

        public CacheInterceptor(IOptions<ILoginUser> option) => _loginUser = option.Value;

        public void Intercept(IInvocation invocation)
        {
            // Prefers the method on the proxied target, so an attribute placed on the implementing
            // class is found, not only one placed on the interface.
            MethodInfo method = invocation.MethodInvocationTarget ?? invocation.Method;
            if (method.HasAttribute<CacheAttribute>(true))
            {
                var task = InterceptCache(invocation, method);
                if (task.IsFaulted && !(invocation.ReturnValue is Task))
                {
                    task.GetAwaiter().GetResult();
                }
            }
            else
            {
                invocation.Proceed();
            }
        }

        #region 缓存拦截器

        /// <summary>
        /// Intercept returns at the first await, so any ReturnValue set after that point is no
        /// longer seen by the caller. A throw before it is rethrown by Intercept unless the method
        /// returned a task, whose fault reaches the caller through that task.
        /// </summary>
        private async Task InterceptCache(IInvocation invocation, MethodInfo method)
        {
            //获取特性上的实例
            var attr = method.GetAttribute<CacheAttribute>(true);
            //获取缓存键
            var key = GetKey(invocation, method, attr);
            var cacher = CacheManager.GetCacher(attr.Region, attr.Db);
            if (attr.IsClear)
            {
                // The method runs before removal, so an exception from it leaves the entry in
                // place; for a task-returning method, removal happens as soon as the task is
                // returned, not when it completes.
                invocation.Proceed();
                if (attr.ClearByPrefix)
                {
                    cacher.RemoveByPrefix(key);
                }
                else
                {
                    cacher.Remove(key);
                }
            }
            else
            {
                //尝试依据键获取缓存值
                var data = cacher.Get(key);
                if (data != null)
                {
                    //判断是否是Task<>类型
                    var genericType = method.ReturnType;
                    var typeIsTask = false;
                    if (typeof(Task).IsAssignableFrom(genericType) && genericType.IsGenericType)
                    {
                        // Only Task<T> is unwrapped. A plain Task has no result to serve, so the
                        // stored value fails to convert and the method runs.
                        genericType = genericType.GenericTypeArguments[0];
                        typeIsTask = true;
                    }
                    object temp = null;
                    var dataType = data.GetType();
                    // A stored value already of the return type, or of a subtype, is served as is,
                    // e.g. a stored List<int> for an IEnumerable<int> return.
                    if (genericType.IsAssignableFrom(dataType))
                    {
                        temp = data;
                    }
                    //反射枚举泛型的值
                    else if (genericType.IsEnum)
                    {
                        // Parses the stored value's text, so either a name or a numeric string
                        // resolves; this call sits outside the try below.
                        temp = Enum.Parse(genericType, data.ToString());
                    }
                    else
                    {
                        //如果是JToken则转换为对应类型
                        if (data is JToken type)
                        {
                            temp = type.ToObject(genericType);
                        }
                        else
                        {
                            // Covers IConvertible values, e.g. a stored long 5 becomes the int 5;
                            // a failure is logged and counted as a miss.
                            try
                            {
                                //指定其他类型自动转换
                                temp = Convert.ChangeType(data, genericType);
                            }
                            catch (Exception e)
                            {
                                LogManager.Log.Exception(e, "");
                                temp = null;
                            }
                        }
                    }
                    //表示如果反序列化指定对应类型成功的话就返回，否则继续执行，重新添加进缓存中
                    if (temp != null)
                    {
                        //是任务的话，将temp包装为Task返回
                        if (typeIsTask)
                        {
                            // Rewraps the value as a completed Task<T> of the unwrapped type, so
                            // the caller awaits it as usual.
                            invocation.ReturnValue = FromResult(temp, genericType);
                        }
                        else
                        {
                            invocation.ReturnValue = temp;
                        }
                        return;
                    }
                }
                // Reached on a miss or on an unconvertible value; the fresh result overwrites
                // whatever was stored.
                invocation.Proceed();
                dynamic value = invocation.ReturnValue;
                if (value is Task)
                {
                    // The awaited result is used only for storage; ReturnValue keeps the task that
                    // the caller receives.
                    value = await value;
                }
                if (value != null)
                {
                    // Seconds above zero gives a sliding expiry, e.g. 60 means one minute since
                    // last use; zero or less stores with no expiry argument.
                    if (attr.Seconds > 0)
                    {
                        cacher.Set(key, value, TimeSpan.FromSeconds(attr.Seconds));
                    }
                    else
                    {
                        cacher.Set(key, value);
                    }
                }
            }
        }

        /// <summary>
        /// 获取缓存的KEY
        /// </summary>
        /// <param name="invocation"></param>
        /// <param name="method"></param>
        /// <param name="attr"></param>
        /// <returns></returns>
        private string GetKey(IInvocation invocation, MethodInfo method, CacheAttribute attr)
        {
            // A fixed Key is used as is, so every call shares one entry whatever its arguments.
            var key = attr.Key;
            if (string.IsNullOrEmpty(key))
            {
                var keys = invocation.Arguments.OfType<ICacheKey>()
                    .Select(m => m.GetKey(_loginUser)).ToArray();
                if (keys.Length > 0)
                {
                    // ICacheKey arguments take precedence and the other arguments are ignored,
                    // e.g. two such arguments yielding "a" and "b" give "a:b".
                    key = string.Join(":", keys);
                }
                else if (invocation.Arguments.Length > 0)
                {
                    // Falls back to each argument's ToString, e.g. arguments 5 and "abc" give
                    // "5:abc"; with no arguments the method name is the key.
                    key = string.Join(":", invocation.Arguments);
                }
                else
                {
                    key = method.Name;
                }
            }
            return key;
        }

        /// <summary>
        /// Keyed by the closed Task&lt;T&gt; type, with each entry holding the matching
        /// Task.FromResult&lt;T&gt;, so the reflection lookup runs once per result type.
        /// </summary>
        private static ConcurrentDictionary<Type, MethodInfo> _methodCache = new ConcurrentDictionary<Type, MethodInfo>();

        private object FromResult(object value, Type type)
        {
            Type taskType = typeof(Task<>).MakeGenericType(type);
            return _methodCache.GetOrAddForSafe(taskType, t =>
            {
                return typeof(Task)
                       .GetMethod("FromResult", BindingFlags.Public | BindingFlags.Static)
                       .MakeGenericMethod(type);
            }).Invoke(null, new[] { value });
        }

        #endregion 缓存拦截器
    }
}
