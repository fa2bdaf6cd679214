/*
 * Copies the set's elements into m_keys before Unity serializes it, and rebuilds the set from that
 * array after deserialization.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace QuaroZo.SerializableDictionary
{
[System.Serializable]
public partial class SerializableHashSet<T> : HashSet<T>, ISerializationCallbackReceiver
{
[SerializeField]
private T[] m_keys;

public void OnBeforeSerialize()
{
	m_keys = new T[Count];
	CopyTo(m_keys);
}

public void OnAfterDeserialize()
{
	Clear();
	if (m_keys == null)
		return;
	// Repeated elements in the array are dropped, since Add ignores duplicates.
	foreach (T key in m_keys)
		Add(key);
}
}
}
