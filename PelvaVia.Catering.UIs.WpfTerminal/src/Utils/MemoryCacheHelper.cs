/*
 * Get-or-create and add helpers over MemoryCache.Default, each item stored with either an absolute
 * or a sliding expiration. A cache miss is filled under a single shared lock with a second check
 * inside it, so concurrent callers for a missing key create the value only once. Reads of items
 * already present take no lock.
 */
namespace PelvaVia.Catering.UIs.WpfTerminal.Utils
{
    using System;
    using System.Runtime.Caching;

    public static class MemoryCacheHelper
    {
        /// <summary>
        /// This one lock is shared by both add paths and all keys, so a miss on any key waits for
        /// another key's population to finish.
        /// </summary>
        private static readonly object _locker = new object();

        public static T GetCacheItem<T>(string key, Func<T> cachePopulate, TimeSpan? slidingExpiration = null, DateTime? absoluteExpiration = null)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentException("Invalid cache key");
            }
            if (cachePopulate == null)
            {
                throw new ArgumentNullException("cachePopulate");
            }
            // At least one expiration is required, so nothing is cached forever through these
            // helpers.
            if (!slidingExpiration.HasValue && !absoluteExpiration.HasValue)
            {
                throw new ArgumentException("Either a sliding expiration or absolute must be provided");
            }
            if (MemoryCache.Default[key] == null)
            {
                lock (_locker)
                {
                    // The repeated check inside the lock stops a second thread that also saw the
                    // miss from running cachePopulate again.
                    if (MemoryCache.Default[key] == null)
                    {
                        // cachePopulate runs while the lock is held, so a slow factory delays
                        // misses on every other key.
                        CacheItem cacheObj = new CacheItem(key, cachePopulate());
                        CacheItemPolicy policy = CreatePolicy(slidingExpiration, absoluteExpiration);
                        MemoryCache.Default.Add(cacheObj, policy);
                    }
                }
            }
            return (T) MemoryCache.Default[key];
        }

        private static CacheItemPolicy CreatePolicy(TimeSpan? slidingExpiration, DateTime? absoluteExpiration)
        {
            CacheItemPolicy policy = new CacheItemPolicy();
            // When both expirations are given, only the absolute one is applied. MemoryCache
            // rejects a policy that sets both.
            if (absoluteExpiration.HasValue)
            {
                policy.AbsoluteExpiration = absoluteExpiration.Value;
            }
            else if (slidingExpiration.HasValue)
            {
                policy.SlidingExpiration = slidingExpiration.Value;
            }
            policy.Priority = CacheItemPriority.Default;
            return policy;
        }

        public static void AddCacheItem<T>(string key, object item, TimeSpan? slidingExpiration = null, DateTime? absoluteExpiration = null)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentException("Invalid cache key");
            }
            if (item == null)
            {
                throw new ArgumentNullException("cache item is null");
            }
            if (!slidingExpiration.HasValue && !absoluteExpiration.HasValue)
            {
                throw new ArgumentException("Either a sliding expiration or absolute must be provided");
            }
            // An existing entry is left untouched, so calling this with a key already cached
            // neither replaces the value nor resets its expiration.
            if (MemoryCache.Default[key] == null)
            {
                lock (_locker)
                {
                    if (MemoryCache.Default[key] == null)
                    {
                        CacheItem cacheObj = new CacheItem(key, item);
                        CacheItemPolicy policy = CreatePolicy(slidingExpiration, absoluteExpiration);
                        MemoryCache.Default.Add(cacheObj, policy);
                    }
                }
            }
        }

        public static T GetCacheItem<T>(string key)
        {
            // A missing key returns default(T). A stored value of another type makes the cast
            // throw InvalidCastException.
            return ((MemoryCache.Default[key] != null) ? ((T) MemoryCache.Default[key]) : default(T));
        }
    }
}
