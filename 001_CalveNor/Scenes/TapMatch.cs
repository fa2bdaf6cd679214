/*
 * Builds the Tap Match prefab. Build attaches the level to the root and gives it a board anchor,
 * an inactive templates holder and seven tray slots. It then adds two tile sets with two tile
 * views each, three power buttons, and a popup whose window starts hidden. It also adds the
 * level-complete menu, the reshuffle effect with its clip and particles, and a fade-sprite view
 * with an inactive sprite to copy. Child parents each object and then sets its world position, so
 * every position given is a screen position whatever the parent's.
 */
using CalveNor.Shared.NPlayers;
using CalveNor.TwoPlayers.TapMatch.Effect.View;
using CalveNor.TwoPlayers.TapMatch.Levels.Controller;
using CalveNor.TwoPlayers.TapMatch.Levels.Controllers;
using CalveNor.TwoPlayers.TapMatch.Levels.View;
using CalveNor.TwoPlayers.TapMatch.Levels.View.Powers;
using CalveNor.TwoPlayers.TapMatch.Levels.View.RankingMenu;
using CalveNor.TwoPlayers.TapMatch.Shared.View.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static CalveNor.Scenes.Make;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The Tap Match prefab, Games/tapMatch: the level (LevelExecution) with its Board (tile views named
	/// "Tile{layer}_{x}_{y} [icon]"), the tile sets with their tile view per icon, the Tray's 7 slots, the powers Back,
	/// Reshuffle (with its effect) and Complete, the no-plays-left popup. Positions are screen pixels; a half tile is 70.
	/// </summary>
	static class TapMatch
	{
		static void Register()
		{
			Resources.AddPrefab("Games/tapMatch", Build);
		}

		static GameObject Build()
		{
			GameObject root = new GameObject("tapMatch");
			root.AddComponent<AtmosRef>();
			LevelExecution level = root.AddComponent<LevelExecution>();
			level.board = Child(root.transform, "Board", new Vector3(120f, 1500f)).transform;
			// This is half the 140-pixel tap collider that TileView builds.
			level.tileHalfSize = 70f;
			GameObject templates = Child(root.transform, "Templates", Vector3.zero);
			templates.SetActive(false);
			Set(level, "templates", templates.transform);
			Transform tray = Child(root.transform, "Tray", new Vector3(540f, 400f)).transform;
			Transform[] slots = new Transform[7];
			for (int i = 0; i < slots.Length; i++)
				slots[i] = Child(tray, "Slot" + i, new Vector3(150f + 130f * i, 400f)).transform;
			Set(level, "slots", slots);

			GameObject tileSets = Child(root.transform, "TileSets", Vector3.zero);
			GameObject sets = Child(tileSets.transform, "Sets", Vector3.zero);
			// Makes one tile set per name, TileSet1-01 and TileSet2-01, each with a standard and a
			// background tile view.
			foreach (string position in new[] { "1-01", "2-01" })
			{
				GameObject set = Child(sets.transform, "TileSet" + position, Vector3.zero);
				set.AddComponent<TileSetView>();
				TileView(set.transform, "StandardTileView");
				TileView(set.transform, "BackgroundTileView");
			}
			tileSets.AddComponent<TileSetsView>();

			Transform powers = Child(root.transform, "Powers", new Vector3(540f, 200f)).transform;
			Power<BackPowerView>(powers, "Back", 240f);
			Power<ReshufflePowerView>(powers, "Reshuffle", 540f);
			Power<CompletePowerView>(powers, "Complete", 840f);

			GameObject popup = Child(root.transform, "PowerPopup", new Vector3(540f, 960f));
			GameObject window = Ui("Window", popup.transform, 800f, 600f);
			// This AddComponent and the GetComponent calls below all reach the same
			// PowerPopupView.
			Set(popup.AddComponent<PowerPopupView>(), "window", window);
			Set(popup.GetComponent<PowerPopupView>(), "powerText", Text("Power", window.transform, ""));
			Set(popup.GetComponent<PowerPopupView>(), "closeButton", Ui("Close", window.transform, 200f, 100f).AddComponent<Button>());
			// Only the window is hidden, after its children are made; the popup object itself
			// stays active.
			window.SetActive(false);

			Child(root.transform, "CompleteLevelMenu", Vector3.zero).AddComponent<CompleteLevelMenuView>();
			ReshufflePowerController reshuffle = Child(root.transform, "ReshuffleEffect", new Vector3(540f, 1200f)).AddComponent<ReshufflePowerController>();
			Set(reshuffle, "reshuffleAudioClip", AudioClip.Create("tapMatch_reshuffle", 4410, 1, 44100, false));
			Set(reshuffle, "reshuffleVolume", 1f);
			Set(reshuffle, "reshuffleEffectContainer", reshuffle.transform);
			Set(reshuffle, "effectEmitter", Child(reshuffle.transform, "Emitter", new Vector3(540f, 1200f)).AddComponent<ParticleSystem>());
			Set(reshuffle, "tileEffectListFactor", 0.5f);
			Set(reshuffle, "effectWaitDuration", 0.3f);
			ParticleSystem particle = Child(reshuffle.transform, "Particle", new Vector3(540f, 1200f)).AddComponent<ParticleSystem>();
			// MainModule is a struct, but its setters write through to the particle system, so
			// setting duration on this copy changes the system itself.
			ParticleSystem.MainModule main = particle.main;
			main.duration = 0.5f;
			Set(reshuffle, "reshuffleParticle", particle);
			GameObject fadeSprites = Child(root.transform, "FadeSprites", Vector3.zero);
			GameObject fadeSprite = Child(fadeSprites.transform, "FadeSprite", Vector3.zero);
			// The sprite object is inactive, and only its SpriteRenderer is handed to the fade
			// view.
			fadeSprite.SetActive(false);
			FadeSpritesView fade = fadeSprites.AddComponent<FadeSpritesView>();
			Set(fade, "fadeSpritePrefab", fadeSprite.AddComponent<SpriteRenderer>());
			Set(fade, "fadeDuration", 0.3f);
			return root;
		}

		// A tile view (inactive: the level makes the tiles' views from it): its Animator, the tap area, VisibleChildren with the icon and the SelectAnimation.
		static void TileView(Transform set, string name)
		{
			GameObject go = Child(set, name, Vector3.zero);
			go.AddComponent<Animator>();
			go.AddComponent<BoxCollider2D>().size = new Vector2(140f, 140f);
			GameObject visible = Child(go.transform, "VisibleChildren", Vector3.zero);
			visible.AddComponent<Animator>();
			SpriteRenderer icon = Child(visible.transform, "Icon", Vector3.zero).AddComponent<SpriteRenderer>();
			icon.sprite = Sprite("tapMatch_tile");
			icon.material = new Material(Shader.Find("Sprites/Default"));
			Child(go.transform, "SelectAnimation", Vector3.zero).AddComponent<Animator>();
			Set(go.AddComponent<StandardTileView>(), "iconNumberRenderer", icon);
			go.SetActive(false);
		}

		// A power button: Available/Value shows the plays left, Locked shows when none are.
		static void Power<T>(Transform powers, string name, float x) where T : PowerView
		{
			GameObject go = Ui(name, powers, 200f, 120f, typeof(Button), typeof(Animator));
			// Every power button is put at y 200, the Powers holder's height, with only x varying:
			// 240, 540 or 840.
			go.transform.position = new Vector3(x, 200f);
			GameObject available = Ui("Available", go.transform);
			Text("Value", available.transform, "");
			Text("Label", go.transform, name);
			Ui("Locked", go.transform);
			go.AddComponent<T>();
		}

		/// <summary>
		/// C# looks up a class's own members before names brought in by using static, so the Child
		/// calls in this class land here. SetParent with false keeps the new object's local values,
		/// and the position set next is the world one.
		/// </summary>
		static GameObject Child(Transform parent, string name, Vector3 position)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent, false);
			go.transform.position = position;
			return go;
		}
	}
}
