/*
 * Lazily created single instance that keeps the list of favourite game ids. It loads the list from
 * the "Favourites" model's preferences on first use and writes the whole list back after each
 * change. Add ignores an id already present and Remove ignores one that is absent, so neither
 * writes in those cases.
 */
using System.Collections.Generic;
using CalveNor.SyviRex;

namespace CalveNor.OfflineGames.Main
{
    internal class Favourites
    {
        #region Fields

        private const string FAVOURITES_KEY = "favourites";

        private Model model = new Model("Favourites");
        private static Favourites inst;
        private List<string> favourites;

        #endregion

        #region Statics

        public static Favourites Instance =>
            inst ?? (inst = new Favourites());

        #endregion

        #region Private functions

        private void SaveFavourites()
        {
            model.SetPref(FAVOURITES_KEY, favourites.ToArray());

            inst.favourites = favourites;
        }

        private void EnsureFavouritesLoaded()
        {
            // The load runs only while the list is null, with an empty array passed as the
            // fallback value.
            favourites ??= new List<string>(model.GetPref(FAVOURITES_KEY, new string[0]));
        }

        #endregion

        #region Public functions


        public List<string> Favorites
        {
            get
            {
                EnsureFavouritesLoaded();

                // The live list is returned, so changes made through it are not stored until the
                // next Add or Remove saves.
                return favourites;
            }
        }

        public void AddFavourite(string gameId)
        {
            EnsureFavouritesLoaded();
            if (!favourites.Contains(gameId))
            {
                favourites.Add(gameId);
                SaveFavourites();
            }
        }

        public void RemoveFavourite(string gameId)
        {
            EnsureFavouritesLoaded();
            if (favourites.Contains(gameId))
            {
                favourites.Remove(gameId);
                SaveFavourites();
            }
        }

        public bool IsFavourite(string gameId)
        {
            EnsureFavouritesLoaded();
            return favourites.Contains(gameId);
        }

        #endregion
    }
}
