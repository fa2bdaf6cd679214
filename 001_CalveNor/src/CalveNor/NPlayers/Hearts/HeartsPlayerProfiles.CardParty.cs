using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace CalveNor.NPlayers.Hearts
{
	public enum PictureSize
	{
		Large,
	}

	// A player shown at a table: a name and a picture
	public class AppProfile
	{
		public string DisplayName;

		public Material LoadMaterial(PictureSize size) => new Material(Shader.Find("Unlit/Texture")) { name = DisplayName + "_" + size };
	}

	// The profiles of the app's players: the user first, then the computer players
	public static class HeartsPlayerProfilesExtensions
	{
		static readonly ConditionalWeakTable<HeartsPlayerProfiles, List<AppProfile>> profiles = new ConditionalWeakTable<HeartsPlayerProfiles, List<AppProfile>>();

		extension(HeartsPlayerProfiles playerProfiles)
		{
			public List<AppProfile> AllAppProfiles => profiles.GetValue(playerProfiles, p =>
				new[] { p.UserName }.Concat(p.GetRandomNpcNames(int.MaxValue)).Select(name => new AppProfile { DisplayName = name }).ToList());

			public AppProfile Player1Profile => playerProfiles.AllAppProfiles[1];
			public AppProfile Player2Profile => playerProfiles.AllAppProfiles[2];
			public AppProfile Player3Profile => playerProfiles.AllAppProfiles[3];
		}
	}
}
