/*
 * Tests the static CacheManager and its region caches: one instance per region and db, reads,
 * writes and removal, and expiry with removal reports. They also cover a two-level setup where
 * reads fall through and writes reach both providers, the read-through Get overloads, and the same
 * caches resolved from the container. The test that swaps providers restores a single in-memory
 * first level in finally, since CacheManager is process-wide.
 */
using Microsoft.Extensions.DependencyInjection;
using Ms.Caching;
using Xunit;

namespace Ms.Tests;

public class CacheTests
{
    [Fact]
    public void RegionCache_SetsReadsAndRemoves()
    {
        var cache = CacheManager.GetCacher("c1-basic");
        // The same region and db give the same instance, while db 1 is a separate cache.
        Assert.Same(cache, CacheManager.GetCacher("c1-basic"));
        Assert.NotSame(cache, CacheManager.GetCacher("c1-basic", 1));

        cache.Set("user:1", "a");
        cache.Set("user:2", 2, DateTime.Now.AddMinutes(1));
        cache.Set("order:1", "c", TimeSpan.FromMinutes(1));
        Assert.Equal("a", cache.Get("user:1"));
        Assert.Equal(2, cache.Get<int>("user:2"));
        // A missing key reads as default(int), which is 0.
        Assert.Equal(0, cache.Get<int>("missing"));
        Assert.True(cache.ContainsKey("order:1"));
        Assert.Equal(new[] { "order:1", "user:1", "user:2" }, cache.GetAllKey().Order());

        cache.RemoveByPrefix("user:");
        Assert.Equal(new[] { "order:1" }, cache.GetAllKey());
        cache.Set("x", 1);
        // A missing key in the array does not stop the others from being removed.
        cache.Remove(new[] { "x", "missing" });
        Assert.False(cache.ContainsKey("x"));
        cache.Remove("order:1");
        Assert.Null(cache.Get("order:1"));

        cache.Set("y", 1);
        cache.Set("z", 1);
        cache.Clear();
        Assert.Empty(cache.GetAllKey());
    }

    [Fact]
    public void RegionCache_ExpiresAndReportsRemovals()
    {
        var cache = CacheManager.GetCacher<CacheTests>();
        var removed = new List<(string, EntryRemovedReason)>();
        // Collects each removal's key and reason for the checks at the end.
        cache.RemovedCallback = (_, e) => removed.Add((e.Key, e.Reason));

        cache.Set("absolute", 1, DateTime.Now.AddMilliseconds(500));
        cache.Set("sliding", 1, TimeSpan.FromMilliseconds(500));
        cache.Set("kept", 1);
        // KeyExpire gives an entry set with no expiry a 500 ms deadline.
        cache.KeyExpire("kept", DateTime.Now.AddMilliseconds(500));
        cache.Set("renewed", 1, DateTime.Now.AddMilliseconds(500));
        // The one-minute renewal replaces a 500 ms deadline, so "renewed" outlives the sleep, and
        // the replaced entry must not be reported.
        cache.KeyExpire("renewed", TimeSpan.FromMinutes(1));
        // Renewing an absent key does nothing and does not create the key.
        cache.KeyExpire("missing", TimeSpan.FromMinutes(1));
        Assert.Empty(removed);

        // 1200 ms is more than twice the 500 ms lifetimes.
        Thread.Sleep(1200);
        Assert.False(cache.ContainsKey("absolute"));
        Assert.Null(cache.Get("sliding"));
        Assert.False(cache.ContainsKey("kept"));
        Assert.True(cache.ContainsKey("renewed"));
        Assert.False(cache.ContainsKey("missing"));

        cache.Remove("renewed");
        // The three expiries are sorted because their reports may come in any order; the explicit
        // Remove reports last.
        Assert.Equal(new[] { ("absolute", EntryRemovedReason.Expired), ("kept", EntryRemovedReason.Expired), ("sliding", EntryRemovedReason.Expired) },
            removed.Take(3).Order());
        Assert.Equal(("renewed", EntryRemovedReason.Removed), removed.Last());
    }

    [Fact]
    public void TwoLevels_ReadFallsThroughAndWritesReachBoth()
    {
        var first = new RuntimeMemoryCacheProvider();
        var second = new RuntimeMemoryCacheProvider();
        // With two levels set, each region cache writes through to both providers.
        CacheManager.SetProvider(first, CacheLevel.First);
        CacheManager.SetProvider(second, CacheLevel.Second);
        try
        {
            var cache = CacheManager.GetCacher("c2-levels");
            cache.Set("k", "v");
            Assert.Equal("v", first.GetCache("c2-levels", 0).Get("k"));
            Assert.Equal("v", second.GetCache("c2-levels", 0).Get("k"));

            first.GetCache("c2-levels", 0).Remove("k");
            // With the first level emptied, reads fall back to the second, for both the object and
            // the typed Get.
            Assert.Equal("v", cache.Get("k"));
            Assert.Equal("v", cache.Get<string>("k"));
            second.GetCache("c2-levels", 0).Set("k", "second");
            first.GetCache("c2-levels", 0).Set("k", "first");
            // When both levels hold the key, the first level's value wins.
            Assert.Equal("first", cache.Get("k"));

            // Without a second level, later caches write to the first level only.
            CacheManager.RemoveProvider(CacheLevel.Second);
            CacheManager.GetCacher("c2-one-level").Set("k", "v");
            Assert.True(first.GetCache("c2-one-level", 0).ContainsKey("k"));
            Assert.False(second.GetCache("c2-one-level", 0).ContainsKey("k"));

            // A null provider and an empty region name are both refused with
            // ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => CacheManager.SetProvider(null!, CacheLevel.First));
            Assert.Throws<ArgumentNullException>(() => CacheManager.GetCacher(""));
        }
        finally
        {
            // Restores the single in-memory first level that the other tests expect.
            CacheManager.SetProvider(new RuntimeMemoryCacheProvider(), CacheLevel.First);
            CacheManager.RemoveProvider(CacheLevel.Second);
        }
    }

    [Fact]
    public void ReadThrough_StoresANonNullResultOnAMiss()
    {
        var cache = CacheManager.GetCacher("c3-read-through");
        var calls = 0;
        // The first read misses and stores "v"; the second hits, so its factory never runs and
        // calls stays 1.
        Assert.Equal("v", cache.Get("k", () => { calls++; return "v"; }, TimeSpan.FromMinutes(1)));
        Assert.Equal("v", cache.Get("k", () => { calls++; return "other"; }, DateTime.Now.AddMinutes(1)));
        Assert.Equal(1, calls);

        // A null factory result is returned but not stored, so the key stays absent.
        Assert.Null(cache.Get<string>("null", () => { calls++; return null!; }, TimeSpan.FromMinutes(1)));
        Assert.False(cache.ContainsKey("null"));
        // The stored boxed 5 reads back through Get<int>.
        Assert.Equal(5, cache.Get("five", () => 5, DateTime.Now.AddMinutes(1)));
        Assert.Equal(5, cache.Get<int>("five"));

        // Called on a null ICache, these read-through Gets return null instead of throwing, which
        // an instance method could not do, so they are extension methods.
        ICache none = null!;
        Assert.Null(none.Get("k", () => "v", TimeSpan.FromMinutes(1)));
        Assert.Null(none.Get<string>("k", () => "v", DateTime.Now));
    }

    [Fact]
    public void CacheManager_IsResolvedFromServices()
    {
        var services = new ServiceCollection();
        // AddCache returns a builder exposing the very collection it was called on.
        Assert.Same(services, services.AddCache().Services);
        using var provider = services.BuildServiceProvider();
        var manager = provider.GetRequiredService<ICacheManager>();
        // The container's manager hands out the same instances as the static CacheManager, both by
        // name and by type with db 2.
        Assert.Same(CacheManager.GetCacher("c5-services"), manager.GetCacher("c5-services"));
        Assert.Same(CacheManager.GetCacher<CacheTests>(2), manager.GetCacher(typeof(CacheTests), 2));
    }
}
