using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.TwoPlayers.TapMatch.Shared.Model.Powers
{
	/// <summary>
	/// A power (Back, Reshuffle, Complete) and the plays of it the player has left, kept between games.
	/// </summary>
	internal class Power
	{
		internal const int INITIAL_PLAYS = 3;

		static readonly Dictionary<string, Power> powersByShortType = new Dictionary<string, Power>();

		string shortType;

		internal bool used;

		internal int availablePlays
		{
			get
			{
				return PlayerPrefs.GetInt("tapMatch_power_" + this.shortType, INITIAL_PLAYS);
			}
			set
			{
				PlayerPrefs.SetInt("tapMatch_power_" + this.shortType, value);
			}
		}

		internal string GetShortType()
		{
			return this.shortType;
		}

		internal static Power FindByShortType(string shortType)
		{
			if (!powersByShortType.TryGetValue(shortType, out Power power))
			{
				power = powersByShortType[shortType] = new Power { shortType = shortType };
			}
			return power;
		}
	}
}
