/*
 * Lets a Dictionary survive Unity serialization: before saving, every entry is copied into
 * m_pairs, and after loading, the dictionary is cleared and refilled from that array.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace QuaroZo.SerializableDictionary
{
[System.Serializable]
public partial class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{
[SerializeField]
private SerializableKeyValuePair<TKey, TValue>[] m_pairs;

public void OnBeforeSerialize()
{
	m_pairs = new SerializableKeyValuePair<TKey, TValue>[Count];
	int i = 0;
	foreach (KeyValuePair<TKey, TValue> pair in this)
		m_pairs[i++] = new SerializableKeyValuePair<TKey, TValue>(pair.Key, pair.Value);
}

public void OnAfterDeserialize()
{
	Clear();
	if (m_pairs == null)
		return;
	foreach (SerializableKeyValuePair<TKey, TValue> pair in m_pairs)
		this[pair.Key] = pair.Value;
}
}
}
