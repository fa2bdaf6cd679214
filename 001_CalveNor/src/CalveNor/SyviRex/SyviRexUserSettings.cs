/*
 * Lazily created single instance that holds the dark-mode setting. On creation it reads a
 * PlayerPrefs integer, where any nonzero value means on, and passes that value to a Model. The
 * property setter updates both the field and that Model.
 */
using UnityEngine;

namespace CalveNor.SyviRex
{
  internal class SyviRexUserSettings
  {
    private static readonly string DARK_MODE_PREF = "JF_MD_DARK_MODE";
    private static SyviRexUserSettings instance;
    private readonly Model model;
    private bool darkModeEnabled;

    public static SyviRexUserSettings Instance => instance ??= new();

    private SyviRexUserSettings()
    {
      model = new Model(nameof(SyviRexUserSettings));
      Load();
    }

    public bool DarkModeEnabled
    {
      get
      {
        return darkModeEnabled;
      }
      set
      {
        darkModeEnabled = value;
        model.SetDarkMode(value);
      }
    }

    private void Load()
    {
      darkModeEnabled = PlayerPrefs.GetInt(DARK_MODE_PREF, 0) != 0;
      model.SetDarkMode(darkModeEnabled);
    }
  }
}
