/*
 * Pairs a string key with a world state in a serializable container.
 */
namespace Keplerth {

    [System.Serializable]
    [System.Obsolete]
    public class GameState {

        public string Key;
        public WorldState PlayerState;

        /// <summary>
        /// PlayerState stays null until assigned after construction.
        /// </summary>
        public GameState(string key) {
            Key = key;
        }
    }
}
