using System;
using System.Collections.Generic;
using UnityEngine;

namespace fenladex
{
	/// <summary>
	/// Serialized key/value entries with lookup by key; registers itself as ObjectMap&lt;K,V&gt;.
	/// </summary>
	public class ObjectMap<K, V> : MonoBehaviour
	{
		[Serializable]
		public class Entry
		{
			public K Key;
			public V Value;
		}

		public List<Entry> Entries = new List<Entry>();

		Dictionary<K, V> map;

		protected void Awake()
		{
			map = new Dictionary<K, V>();
			foreach (var entry in Entries)
				map[entry.Key] = entry.Value;
			Dependencies.Set<ObjectMap<K, V>>(this);
		}

		public V Get(K key)
		{
			V value;
			map.TryGetValue(key, out value);
			return value;
		}
	}
}
