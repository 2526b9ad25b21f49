/*
 * Maps MarshalByRefObject keys to values and keeps each key's registration with Sponsor.Instance
 * in step with whether the key is in the map. The indexer setter registers a key the first time it
 * stores it, and Remove or Clear unregisters the key when it leaves, so every key held has been
 * registered once. Lookups, counts, the key and value collections, and enumeration go straight to
 * the inner Dictionary and make no Sponsor calls.
 */
using System.Collections.Generic;
using System.Collections;
using System;

namespace Melmedex.MaterialDesigner.Connector
{
    internal class RemoteKeyDictionary<TMarshalByRefObject, TValue> : IDictionary<TMarshalByRefObject, TValue> where TMarshalByRefObject : MarshalByRefObject
    {
        /// <summary>
        /// Holds the actual entries, and every public member reads or writes through it. Its key
        /// set is the set of keys currently registered with Sponsor.Instance.
        /// </summary>
        private readonly Dictionary<TMarshalByRefObject, TValue> dict = new Dictionary<TMarshalByRefObject, TValue>();

        void IDictionary<TMarshalByRefObject, TValue>.Add(TMarshalByRefObject key, TValue value)
        {
            throw new NotImplementedException();
        }

        public bool ContainsKey(TMarshalByRefObject key)
        {
            return dict.ContainsKey(key);
        }

        public ICollection<TMarshalByRefObject> Keys
        {
            get
            {
                return dict.Keys;
            }
        }

        public bool Remove(TMarshalByRefObject key)
        {
            // Unregisters only when the key was really present, so removing an absent key makes no
            // Sponsor call and returns false.
            if (dict.Remove(key))
            {
                Sponsor.Instance.Unregister(key);
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool TryGetValue(TMarshalByRefObject key, out TValue value)
        {
            return dict.TryGetValue(key, out value);
        }

        public ICollection<TValue> Values
        {
            get
            {
                return dict.Values;
            }
        }

        public TValue this[TMarshalByRefObject key]
        {
            get
            {
                return dict[key];
            }
            set
            {
                // Registers only new keys. Storing twice under the same key calls Register once,
                // and the second store just replaces the value.
                if (!dict.ContainsKey(key))
                {
                    Sponsor.Instance.Register(key);
                }
                dict[key] = value;
            }
        }

        void ICollection<KeyValuePair<TMarshalByRefObject, TValue>>.Add(KeyValuePair<TMarshalByRefObject, TValue> item)
        {
            throw new NotImplementedException();
        }

        public void Clear()
        {
            // Each key is unregistered before the inner dictionary is emptied, because once it is
            // cleared the keys can no longer be enumerated.
            foreach (var item in dict.Keys)
            {
                Sponsor.Instance.Unregister(item);
            }
            dict.Clear();
        }

        bool ICollection<KeyValuePair<TMarshalByRefObject, TValue>>.Contains(KeyValuePair<TMarshalByRefObject, TValue> item)
        {
            throw new NotImplementedException();
        }

        void ICollection<KeyValuePair<TMarshalByRefObject, TValue>>.CopyTo(KeyValuePair<TMarshalByRefObject, TValue>[] array, int arrayIndex)
        {
            throw new NotImplementedException();
        }

        public int Count
        {
            get
            {
                return dict.Count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        bool ICollection<KeyValuePair<TMarshalByRefObject, TValue>>.Remove(KeyValuePair<TMarshalByRefObject, TValue> item)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Yields the inner dictionary's entries directly, so changing the map during enumeration
        /// fails the same way it does for Dictionary.
        /// </summary>
        public System.Collections.Generic.IEnumerator<KeyValuePair<TMarshalByRefObject, TValue>> GetEnumerator()
        {
            return dict.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
