using System;
using CalveNor.SyviRex;
using Newtonsoft.Json;
using UnityEngine;

namespace CalveNor.SyviRex
{
    public partial class StateLoader
    {
		private OldModel state;

		private string modelKey;

		private const string STATE_KEY = "state";

		private const string EXTRA_INFO_KEY = "state_extra";

		private Func<string> serialize;
		private Func<string, bool> deserialize;

		/// <summary>
		/// Gets the saved text split at ';' just before it is handed to the deserializer.
		/// </summary>
		public Action<string[]> SerializedPartTokensHandler;

		/// <summary>
		/// The saved game lives in PlayerPrefs under modelKey, its extra info under modelKey + "_state_extra".
		/// </summary>
		public StateLoader(string modelKey = STATE_KEY)
		{
			this.modelKey = modelKey;
		}

		private void InitModel()
		{
			// The model is built only once, and later calls keep the state already in memory.
			if (state == null)
			{
				// The null default lets a missing key be told apart from a stored empty string.
				string @string = PlayerPrefs.GetString(modelKey, null);
				SyviRex.Deb.Log(@string);
				if (@string != null)
				{
					try
					{
						state = JsonConvert.DeserializeObject<OldModel>(@string);
					}
					catch (Exception exception)
					{
						global::UnityEngine.Debug.LogException(exception);
					}
				}
				else
				{
					state = new OldModel();
				}
				// This writes back at once, so a freshly built model is saved even before any game
				// state exists.
				SaveState();
			}
		}

		public void ClearState()
		{
			// When no model has been loaded there is nothing to clear, and nothing is saved.
			if (state != null)
			{
				// The fields are set to empty strings rather than null, so later reads see an
				// empty save and not a missing one.
				state.currentState = "";
				state.spGameInfoBase64 = "";
				state.spGameFinished = false;
				SaveState();
			}
		}

		public void SaveState<T>(Func<string> SerializeState, bool gameIsFinished, T extraPersistentInfo)
        {
			SaveState(SerializeState, gameIsFinished);
			SaveJustExtraInfo(extraPersistentInfo);
        }

		public void SaveJustExtraInfo<T>(T extraPersistentInfo)
        {
			PlayerPrefs.SetString(modelKey + "_" + EXTRA_INFO_KEY, JsonConvert.SerializeObject(extraPersistentInfo));
			PlayerPrefs.Save();
        }

		public void SaveState(string serializedState)
		{
			SaveState(() => serializedState, false);
		}

		// Writes the model as it stands.
		private void SaveState()
		{
			PlayerPrefs.SetString(modelKey, JsonConvert.SerializeObject(state));
			PlayerPrefs.Save();
		}

		public void SaveState(Func<string> SerializeState, bool gameIsFinished)
		{
			// The model must exist before its fields are set. The serializer runs before the
			// finished flag is written.
			InitModel();
			state.currentState = SerializeState();
			state.spGameFinished = gameIsFinished;
			SaveState();
		}

		/// <summary>
		/// T needs a parameterless constructor.
		/// </summary>
		public bool LoadState<T>(Func<string, bool> DeserializeState, out T extraPersistentInfo) where T : new()
        {
			string extra = PlayerPrefs.GetString(modelKey + "_" + EXTRA_INFO_KEY, "");
			extraPersistentInfo = extra == "" ? new T() : JsonConvert.DeserializeObject<T>(extra);
			return LoadState(DeserializeState);
        }

		/// <summary>
		/// False when nothing is saved or the saved game was finished; otherwise what the
		/// deserializer answers.
		/// </summary>
		public bool LoadState(Func<string, bool> DeserializeState)
        {
			InitModel();
			if (state.spGameFinished || string.IsNullOrEmpty(state.currentState))
				return false;
			SerializedPartTokensHandler?.Invoke(state.currentState.Split(';'));
			return DeserializeState(state.currentState);
        }

		/// <summary>
		/// The saved text, empty when there is none.
		/// </summary>
		public string LoadState()
		{
			InitModel();
			return state.currentState ?? "";
		}

		/// <summary>
		/// isModifiable: the game goes on changing after a load, so it is saved again on Save.
		/// </summary>
		public void SetSerialize(Func<string> serialize, bool isModifiable = true)
		{
			this.serialize = isModifiable ? serialize : null;
		}

		public void SetDeserialize(Func<string, bool> deserialize)
		{
			this.deserialize = deserialize;
		}

		/// <summary>
		/// Restores the saved game through the deserializer set with SetDeserialize.
		/// </summary>
		public bool Init()
		{
			return LoadState(deserialize);
		}

		/// <summary>
		/// Saves through the serializer set with SetSerialize.
		/// </summary>
		public void Save(bool gameIsFinished = false)
		{
			if (serialize != null)
				SaveState(serialize, gameIsFinished);
		}

		/// <summary>
		/// A saved game belongs to one level: loading another level drops it.
		/// </summary>
		public void OnLoadLevel(int level)
		{
			InitModel();
			string levelInfo = Convert.ToBase64String(BitConverter.GetBytes(level));
			if (state.spGameInfoBase64 == levelInfo)
				return;
			ClearState();
			state.spGameInfoBase64 = levelInfo;
			SaveState();
		}
	}

	/// <summary>
	/// The saved game: its text, what it belongs to, and whether it was finished.
	/// </summary>
	public class OldModel
	{
		public string currentState = "";
		public string spGameInfoBase64 = "";
		public bool spGameFinished;
	}

	/// <summary>
	/// A StateLoader keyed by the controller's game and difficulty.
	/// </summary>
	public class LevelControllerExtStateLoader : StateLoader
	{
		public LevelControllerExtStateLoader(LevelControllerExt controller) : base(controller.GetType().Name + "_" + controller.difficultySetting + "_state")
		{
		}
	}
}
