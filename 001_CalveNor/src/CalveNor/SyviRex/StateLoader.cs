using System;
using CalveNor.SyviRex;
using Newtonsoft.Json;
using UnityEngine;

namespace CalveNor.SyviRex
{
    public partial class StateLoader
    {
		private Model state;

		private string modelKey;

		private const string STATE_KEY = "state";

		private const string EXTRA_INFO_KEY = "state_extra";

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
						state = new OldModel();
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
        }

		public void SaveJustExtraInfo<T>(T extraPersistentInfo)
        {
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
			extraPersistentInfo = default(T);
			return false;
        }

		public bool LoadState(Func<string, bool> DeserializeState)
        {
			return false;
        }
	}
}
