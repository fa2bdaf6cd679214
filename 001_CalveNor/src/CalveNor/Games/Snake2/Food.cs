/*
 * An empty MonoBehaviour that adds no data or behaviour to its object.
 */
using UnityEngine;

namespace CalveNor.Games.Snake2
{
    public class Food : MonoBehaviour
    {
    }
}
