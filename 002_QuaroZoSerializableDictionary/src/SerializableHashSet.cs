using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace QuaroZo.SerializableDictionary
{
[System.Serializable]
public partial class SerializableHashSet<T> : HashSet<T>, ISerializationCallbackReceiver
{
/// <summary>
/// Unity cannot serialize a HashSet, so its items are stored in this array and restored after
/// loading.
/// </summary>
[SerializeField]
private T[] m_keys;
}
}
