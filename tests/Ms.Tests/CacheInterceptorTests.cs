/*
 * Tests the cache interceptor through a Castle class proxy of Service, whose methods carry Cache
 * attributes for region "c4" and count their real runs in Calls. Each test starts with an empty
 * "c4" region and a login user named "tom". A hit shows as an unchanged Calls, and the stored
 * entries are read directly through CacheManager's "c4" cache, which the interceptor's writes
 * reach.
 */
using Castle.DynamicProxy;
using Microsoft.Extensions.Options;
using Ms.Auth;
using Ms.Caching;
using Xunit;

namespace Ms.Tests;

public class CacheInterceptorTests
{
    public class LoginUser : ILoginUser
    {
        public string Name { get; set; } = "";
    }

    public class Query : ICacheKey
    {
        public int Id { get; set; }

        /// <summary>
        /// User "tom" with Id 5 gives the key "tom:5".
        /// </summary>
        public string GetKey(ILoginUser user) => $"{((LoginUser)user).Name}:{Id}";
    }

    public enum Status
    {
        Off,
        On
    }

    /// <summary>
    /// Class proxies can intercept only virtual members, so every method meant to be cached is
    /// virtual.
    /// </summary>
    public class Service
    {
        /// <summary>
        /// Counts how many times a method body really ran; a cache hit leaves it unchanged.
        /// </summary>
        public int Calls;

        [Cache("c4", Key = "fixed")]
        public virtual string Fixed() => $"v{++Calls}";

        [Cache("c4")]
        public virtual string ByName() => $"v{++Calls}";

        [Cache("c4")]
        public virtual string ByArgs(int id, string name) => $"v{++Calls}";

        [Cache("c4", Seconds = 60)]
        public virtual string ByKey(Query query) => $"v{++Calls}";

        [Cache("c4")]
        public virtual async Task<int> Twice(int n)
        {
            Calls++;
            await Task.Yield();
            return n * 2;
        }

        [Cache("c4", Key = "state")]
        public virtual Status State() => Calls++ == 0 ? Status.Off : Status.On;

        [Cache("c4", Key = "number")]
        public virtual int Number() => ++Calls;

        [Cache("c4", Key = "fixed", IsClear = true)]
        public virtual void ClearFixed() => Calls++;

        [Cache("c4", Key = "user:", IsClear = true, ClearByPrefix = true)]
        public virtual void ClearUsers() => Calls++;

        /// <summary>
        /// Has no attribute, so every call runs.
        /// </summary>
        public virtual int Plain() => ++Calls;

        [Cache("c4", Key = "fails")]
        public virtual string Fails() => throw new InvalidOperationException("fails");

        [Cache("c4", Key = "fails later")]
        public virtual async Task<int> FailsLater()
        {
            await Task.Yield();
            throw new InvalidOperationException("fails later");
        }
    }

    private readonly ICache _cacher = CacheManager.GetCacher("c4");
    private readonly Service _service;

    public CacheInterceptorTests()
    {
        // xUnit builds a new instance per test, so this Clear gives each test an empty "c4".
        _cacher.Clear();
        // The fixed user that ICacheKey arguments receive when their keys are built.
        var interceptor = new CacheInterceptor(Options.Create<ILoginUser>(new LoginUser { Name = "tom" }));
        _service = new ProxyGenerator().CreateClassProxy<Service>(interceptor);
    }

    [Fact]
    public void SecondCallIsServedFromTheCache()
    {
        Assert.Equal("v1", _service.Fixed());
        Assert.Equal("v1", _service.Fixed());
        Assert.Equal(1, _service.Calls);
        // With Key set, the result is stored under that literal key.
        Assert.Equal("v1", _cacher.Get("fixed"));

        // Plain continues from Calls = 1 and gives 2 and then 3, since it has no attribute.
        Assert.Equal(2, _service.Plain());
        Assert.Equal(3, _service.Plain());
    }

    [Fact]
    public void KeysComeFromKeyArgumentsOrMethodName()
    {
        _service.ByName();
        _service.ByArgs(7, "x");
        _service.ByKey(new Query { Id = 5 });
        // With no Key set, an ICacheKey argument supplies the key; otherwise the arguments are
        // joined by ':' ("7:x"), and with no arguments the method name is used.
        Assert.Equal(new[] { "7:x", "ByName", "tom:5" }, _cacher.GetAllKey().Order());

        // Id 5 hits the v3 stored above, while Id 6 is a new key and runs, bringing Calls to 4.
        Assert.Equal("v3", _service.ByKey(new Query { Id = 5 }));
        Assert.Equal("v4", _service.ByKey(new Query { Id = 6 }));
        Assert.Equal(4, _service.Calls);
    }

    [Fact]
    public async Task TaskResultsAreCachedAndHitsComeBackCompleted()
    {
        Assert.Equal(6, await _service.Twice(3));
        // The result may be stored only after the awaiting caller resumes, so the test waits up to
        // 5 s for key "3".
        Assert.True(SpinWait.SpinUntil(() => _cacher.ContainsKey("3"), 5000));

        var hit = _service.Twice(3);
        // A hit comes back as an already completed task holding the cached 6.
        Assert.True(hit.IsCompletedSuccessfully);
        Assert.Equal(6, hit.Result);
        Assert.Equal(1, _service.Calls);
    }

    [Fact]
    public void StoredValuesAreConvertedToTheReturnType()
    {
        Assert.Equal(Status.Off, _service.State());
        // The second call is a hit and returns the stored Off.
        Assert.Equal(Status.Off, _service.State());
        // A string stored directly is converted to the return type: "On" becomes Status.On and
        // "42" becomes 42.
        _cacher.Set("state", "On");
        Assert.Equal(Status.On, _service.State());

        _cacher.Set("number", "42");
        Assert.Equal(42, _service.Number());
        Assert.Equal(1, _service.Calls);

        // A value that does not convert runs the method, whose result replaces it.
        _cacher.Set("number", "not a number");
        // A failed conversion counts as a miss, so Number runs, bringing Calls to 2, and its 2
        // overwrites the bad value.
        Assert.Equal(2, _service.Number());
        Assert.Equal(2, _cacher.Get("number"));
    }

    [Fact]
    public void ClearRemovesTheKeyOrEveryKeyWithThePrefix()
    {
        _service.Fixed();
        // An IsClear method runs and removes its Key instead of caching a result.
        _service.ClearFixed();
        Assert.False(_cacher.ContainsKey("fixed"));

        _cacher.Set("user:1", 1);
        _cacher.Set("user:2", 2);
        _cacher.Set("users", 3);
        // ClearByPrefix treats Key as a prefix: "user:1" and "user:2" go, and "users" stays
        // because it lacks the colon.
        _service.ClearUsers();
        Assert.Equal(new[] { "users" }, _cacher.GetAllKey());
        // Fixed, ClearFixed and ClearUsers each ran once, which makes 3.
        Assert.Equal(3, _service.Calls);
    }

    [Fact]
    public async Task AThrowReachesTheCaller()
    {
        // Called on the thread pool as an application would, with no test synchronization context
        // to catch what escapes.
        await Task.Run(async () =>
        {
            // A synchronous throw reaches the caller unchanged.
            Assert.Equal("fails", Assert.Throws<InvalidOperationException>(() => _service.Fails()).Message);
            // An async method's failure surfaces through its task.
            var error = await Assert.ThrowsAsync<InvalidOperationException>(() => _service.FailsLater());
            Assert.Equal("fails later", error.Message);
        });
        // A throw left unobserved on the thread pool would end the process by now.
        await Task.Delay(100);
        // Neither failure left a cached entry.
        Assert.Empty(_cacher.GetAllKey());
    }
}
