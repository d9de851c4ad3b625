// Stands in for the Android API (Android.Runtime).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Android.Runtime
{
    public interface IJavaObject
    {
    }

    public static class Extensions
    {
        public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject => (TResult)instance;
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }

    public class JavaDictionary : Java.Lang.Object
    {
    }

    public class JavaDictionary<K, V> : JavaDictionary, IDictionary<K, V>
    {
        readonly Dictionary<K, V> items = new Dictionary<K, V>();

        public V this[K key] { get => items.TryGetValue(key, out var v) ? v : default(V); set => items[key] = value; }
        public ICollection<K> Keys => items.Keys;
        public ICollection<V> Values => items.Values;
        public int Count => items.Count;
        public bool IsReadOnly => false;
        public void Add(K key, V value) => items.Add(key, value);
        public void Add(KeyValuePair<K, V> item) => items.Add(item.Key, item.Value);
        public void Clear() => items.Clear();
        public bool Contains(KeyValuePair<K, V> item) => ((ICollection<KeyValuePair<K, V>>)items).Contains(item);
        public bool ContainsKey(K key) => items.ContainsKey(key);
        public void CopyTo(KeyValuePair<K, V>[] array, int arrayIndex) => ((ICollection<KeyValuePair<K, V>>)items).CopyTo(array, arrayIndex);
        public IEnumerator<KeyValuePair<K, V>> GetEnumerator() => items.GetEnumerator();
        public bool Remove(K key) => items.Remove(key);
        public bool Remove(KeyValuePair<K, V> item) => ((ICollection<KeyValuePair<K, V>>)items).Remove(item);
        public bool TryGetValue(K key, out V value) => items.TryGetValue(key, out value);
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
