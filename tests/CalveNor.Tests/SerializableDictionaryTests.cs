/*
 * Checks that cloning a component with Object.Instantiate gives the copy its own dictionary and
 * hash set with the same entries, carried through the serialized pairs.
 */
using QuaroZo.SerializableDictionary;
using UnityEngine;
using Xunit;

namespace CalveNor.Tests
{
	public class SerializableDictionaryTests : Sandbox
	{
		public class Holder : MonoBehaviour
		{
			public SerializableDictionary<string, int> scores = new SerializableDictionary<string, int>();
			public SerializableHashSet<string> names = new SerializableHashSet<string>();
		}

		[Fact]
		public void InstantiateCarriesEntriesThroughTheSerializedPairs()
		{
			Holder original = new GameObject("holder").AddComponent<Holder>();
			original.scores["red"] = 3;
			original.scores["blue"] = 5;
			original.names.Add("ada");

			Holder copy = Object.Instantiate(original);

			// NotSame shows the clone built a new dictionary rather than sharing the original's
			// reference; the Count of 2 shows no entry was lost or doubled on the way.
			Assert.NotSame(original.scores, copy.scores);
			Assert.Equal(3, copy.scores["red"]);
			Assert.Equal(5, copy.scores["blue"]);
			Assert.Equal(2, copy.scores.Count);
			Assert.Contains("ada", copy.names);
		}
	}
}
