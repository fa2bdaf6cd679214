using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace QuaroZo.SerializableDictionary
{
[System.Serializable]
public partial class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{
/// <summary>
/// Unity cannot serialize a Dictionary directly, so entries are stored as this array of pairs and
/// copied back into the dictionary after loading.
/// </summary>
[SerializeField]
private SerializableKeyValuePair<TKey, TValue>[] m_pairs;
}
}
