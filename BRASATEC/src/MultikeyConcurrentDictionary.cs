using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace BRASATEC
{
    public class MultikeyConcurrentDictionary<TKey, TValue> : ConcurrentDictionary<TKey[], TValue>
    {
        public MultikeyConcurrentDictionary()
            : base(new MultikeyDictionary<TKey, TValue>.KeyEqualityComparer()) { }
       
        public MultikeyConcurrentDictionary(IEqualityComparer<TKey[]> comparer) 
            : base(comparer) { }

        public MultikeyConcurrentDictionary(int capacity)
            : base(Environment.ProcessorCount, capacity, new MultikeyDictionary<TKey, TValue>.KeyEqualityComparer()) { }
        /// <summary>
        /// Gets or sets the value with the given keys.
        /// </summary>
        /// <param name="key">The keys to use for indexing.</param>
        /// <returns>Returns the value stored with the given keys.</returns>
        public new TValue this[params TKey[] key]
        {
            get
            {
                return base[key];
            }
            set
            {
                base[key] = value;
            }
        }
    }
}
