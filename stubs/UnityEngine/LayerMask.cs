// Stand-in for the Unity engine's LayerMask: layer names (the built-in ones, plus those the start registers) and bit masks.

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] names = NewTable();

        private int mask;

        public int value
        {
            get => mask;
            set => mask = value;
        }

        public static implicit operator int(LayerMask mask) => mask.mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { mask = intVal };

        /// <summary>The layer number of a name, or -1 when no layer has that name.</summary>
        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < names.Length; i++)
            {
                if (names[i] != null && names[i] == layerName)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>The bit mask of the named layers (unknown names are skipped).</summary>
        public static int GetMask(params string[] layerNames)
        {
            int result = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer != -1)
                {
                    result |= 1 << layer;
                }
            }
            return result;
        }

        /// <summary>
        /// Names a user layer (8..31), as the project's layer settings do in the engine; the start
        /// registers the game's layers with this.
        /// </summary>
        public static void SetLayerName(int layer, string layerName)
        {
            names[layer] = layerName;
        }

        private static string[] NewTable()
        {
            var table = new string[32];
            table[0] = "Default";
            table[1] = "TransparentFX";
            table[2] = "Ignore Raycast";
            table[4] = "Water";
            table[5] = "UI";
            return table;
        }
    }
}
