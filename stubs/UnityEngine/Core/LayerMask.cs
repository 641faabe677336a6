// Stand-in for Unity's LayerMask: a bit mask plus the project's layer-name table.
namespace UnityEngine
{
    public struct LayerMask
    {
        // The project's layers (builtin ones plus those the game code names or numbers).
        static readonly string[] names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "", "UI", "", "",
            "Enemies", "Ground", "PlayerOneShots", "PlayerTwoShots", "EnemyShots", "", "WingmanShots", "Obstacles",
            "EnemyJammer", "PlayerOne", "PlayerTwo", "Wingman", "PostProcessing", "", "", "AIControl",
            "AIAvoid", "", "", "", "Water", "NavMesh", "", "",
        };

        int mask;
        public int value { get => mask; set => mask = value; }

        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int i) => new LayerMask { mask = i };

        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(names, layerName);
    }
}
