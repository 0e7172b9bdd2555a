/*
 * Keeps TraceContext objects by string key in a ConcurrentDictionary whose keys compare
 * case-insensitively under the invariant culture, so "Req1" and "REQ1" name the same entry. Every
 * public and explicit interface member forwards to that one inner dictionary. The explicit
 * IDictionary and ICollection members either call the public members or reach the inner dictionary
 * directly, so both paths share the same state and rules.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;

#endregion

namespace PRINETOR.Web.Trace
{
    internal class TraceContextCollection : IDictionary<string, TraceContext>
    {
        #region Private Fields

        /// <summary>
        /// Typed as IDictionary, so Add and Remove go through ConcurrentDictionary's interface
        /// members: Add throws ArgumentException when the key, compared case-insensitively, is
        /// already present, instead of overwriting.
        /// </summary>
        private IDictionary<string, TraceContext> _list =
            new ConcurrentDictionary<string, TraceContext>(StringComparer.InvariantCultureIgnoreCase);

        #endregion

        #region Public Methods and Operators

        public void Add(string key, TraceContext value)
        {
            this._list.Add(key, value);
        }

        public bool ContainsKey(string key)
        {
            return this._list.ContainsKey(key);
        }

        /// <summary>
        /// Returns false when no entry matches the key rather than throwing.
        /// </summary>
        public bool Remove(string key)
        {
            return this._list.Remove(key);
        }

        public bool TryGetValue(string key, out TraceContext value)
        {
            return this._list.TryGetValue(key, out value);
        }

        void IDictionary<string, TraceContext>.Add(string key, TraceContext value)
        {
            this.Add(key, value);
        }

        bool IDictionary<string, TraceContext>.Remove(string key)
        {
            return this.Remove(key);
        }

        bool IDictionary<string, TraceContext>.TryGetValue(string key, out TraceContext value)
        {
            return this.TryGetValue(key, out value);
        }

        /// <summary>
        /// Same duplicate-key rule as Add(string, TraceContext).
        /// </summary>
        void ICollection<KeyValuePair<string, TraceContext>>.Add(KeyValuePair<string, TraceContext> item)
        {
            this._list.Add(item);
        }

        void ICollection<KeyValuePair<string, TraceContext>>.Clear()
        {
            this.Clear();
        }

        /// <summary>
        /// True only when the key is found, case-insensitively, and its stored value equals
        /// item.Value.
        /// </summary>
        bool ICollection<KeyValuePair<string, TraceContext>>.Contains(KeyValuePair<string, TraceContext> item)
        {
            return this._list.Contains(item);
        }

        void ICollection<KeyValuePair<string, TraceContext>>.CopyTo(KeyValuePair<string, TraceContext>[] array,
            int arrayIndex)
        {
            this._list.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Removes the entry only if the stored value equals item.Value; a matching key with
        /// another value stays and false is returned.
        /// </summary>
        bool ICollection<KeyValuePair<string, TraceContext>>.Remove(KeyValuePair<string, TraceContext> item)
        {
            return this._list.Remove(item);
        }

        /// <summary>
        /// Enumerating the ConcurrentDictionary does not throw if entries are added or removed
        /// meanwhile, and may or may not show those changes.
        /// </summary>
        IEnumerator<KeyValuePair<string, TraceContext>> IEnumerable<KeyValuePair<string, TraceContext>>.GetEnumerator()
        {
            return this._list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this._list.GetEnumerator();
        }

        #endregion

        #region Properties

        ICollection<string> IDictionary<string, TraceContext>.Keys
        {
            get
            {
                return this.Keys;
            }
        }

        ICollection<TraceContext> IDictionary<string, TraceContext>.Values
        {
            get
            {
                return this.Values;
            }
        }

        TraceContext IDictionary<string, TraceContext>.this[string key]
        {
            get
            {
                return this[key];
            }

            set
            {
                this[key] = value;
            }
        }

        int ICollection<KeyValuePair<string, TraceContext>>.Count
        {
            get
            {
                return this.Count;
            }
        }

        bool ICollection<KeyValuePair<string, TraceContext>>.IsReadOnly
        {
            get
            {
                return this._list.IsReadOnly;
            }
        }

        public ICollection<string> Keys
        {
            get
            {
                return this._list.Keys;
            }
        }

        public ICollection<TraceContext> Values
        {
            get
            {
                return this._list.Values;
            }
        }

        /// <summary>
        /// Getter throws KeyNotFoundException for an absent key; use TryGetValue when the key may
        /// be missing. Setter adds the entry or replaces an existing one, so unlike Add it never
        /// fails on a duplicate.
        /// </summary>
        public TraceContext this[string key]
        {
            get
            {
                return this._list[key];
            }

            set
            {
                this._list[key] = value;
            }
        }

        #endregion

        #region Public Methods

        public void Clear()
        {
            this._list.Clear();
        }

        #endregion

        #region Properties

        public int Count
        {
            get
            {
                return this._list.Count;
            }
        }

        #endregion
    }
}
