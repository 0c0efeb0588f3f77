/*
 * Two-level map from a pair of keys to a value; reading an outer key creates its empty inner
 * dictionary, while the pair check creates nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>> {

    public new Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            if (!ContainsKey(key))
                Add(key, new Dictionary<T2, T3>());

            Dictionary<T2, T3> inner;
            TryGetValue(key,out inner);
            return inner;
        }
    }

    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> inner;

        TryGetValue(key1,out inner);

        // An absent outer key leaves inner null.
        if (inner == null)
        {
            return false;
        }
        return inner.ContainsKey(key2);
    }
}
