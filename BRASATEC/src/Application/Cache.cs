/*
 * Wraps a System.Runtime.Caching MemoryCache behind a typed key/value API: every key is turned
 * into a string with Convert.ToString before it reaches the cache, and values are cast back to
 * TValue on read.
 */
using System;
using System.Collections.Specialized;
using System.Runtime.Caching;

namespace BRASATEC.Application
{
    public class Cache<TKey, TValue> : IDisposable where TKey : IComparable<TKey>
    {
        private MemoryCache _cache;
        private readonly CacheItemPolicy _policy = new CacheItemPolicy();

        /// <summary>
        /// A missing or evicted entry yields default(TValue), so callers cannot tell "absent" from
        /// a stored default value; keys whose strings match share one entry.
        /// </summary>
        public TValue this[TKey k]
        {
            get
            {
                object v = _cache.Get(Convert.ToString(k));
                return v == null ? default(TValue) : (TValue)v;
            }
        }

        public long Count
        {
            get
            {
                return _cache.GetCount();
            }
        }
        
        /// <summary>
        /// maxsize arrives in bytes and is integer-divided into whole megabytes, with a floor of 1:
        /// 5,000,000 gives 4 MB, 500,000 gives 0 and is raised to 1.
        /// </summary>
        public Cache(int maxsize)
        {
            maxsize = Math.Max(maxsize / (1024 * 1024), 1);
            var config = new NameValueCollection
            {
                {"CacheMemoryLimitMegabytes", Convert.ToString(maxsize)},
                {"PollingInterval","00:00:10"}
            };

            _cache = new MemoryCache("TestCache", config);
        }

        public void Add(TKey k, TValue v)
        {
            // MemoryCache.Add leaves an existing entry for the same key in place; every item
            // shares the one default policy instance.
            _cache.Add(Convert.ToString(k), v, _policy);
        }

        public void Remove(TKey k)
        {
            _cache.Remove(Convert.ToString(k));
        }

        public void Dispose()
        {
            // Nulling the field makes a second Dispose a no-op; no other member may be used after
            // disposal.
            if (_cache != null)
            {
                _cache.Dispose();
                _cache = null;
            }
        }
    }
}
