/*
 * Names the offline games app's two scenes through an enum. GAME_ALL_SCENES holds their names as
 * strings built from that enum, in the order Loader, Main.
 */
using CalveNor.SyviRex;
using CalveNor.Shared.Loader;

namespace CalveNor.OfflineGames.Loader
{
    public class OfflineGamesSceneLoader : SceneLoader
    {
        public enum SceneName
        {
            Loader,
            Main,
        }

        public static readonly string[] GAME_ALL_SCENES = new string[]
        {
            SceneName.Loader.ToString(),
            SceneName.Main.ToString(),
        };
    }
}
