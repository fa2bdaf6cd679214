/*
 * Holds one key and value in Unity-serialized private fields, exposed through read-only
 * properties.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace QuaroZo.SerializableDictionary
{
[System.Serializable]
public class SerializableKeyValuePair<TKey, TValue>
{
[SerializeField]
private TKey m_key;

[SerializeField]
private TValue m_value;

public SerializableKeyValuePair()
{
}

/// <summary>
/// SerializableDictionary uses this constructor to copy each entry out before serialization.
/// </summary>
public SerializableKeyValuePair(TKey key, TValue value)
{
	m_key = key;
	m_value = value;
}

public TKey Key => m_key;

public TValue Value => m_value;
}
}
