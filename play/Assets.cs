// The assets the scene and the game refer to (prefabs, configs, textures), built once after each reset, as the
// project's asset files would hold them. Art is blank.
using UnityEngine;
using static Play.Kit;

namespace Play
{
    public static partial class Assets
    {
        public static Texture2D Texture { get; private set; }
        public static GameObject Cursor { get; private set; }

        public static void Build()
        {
            EngineHost.BuildAssets(() =>
            {
                Texture = EngineHost.NewTexture("Blank", 4, 4);
                Cursor = BuildCursor();
                BuildEffects();
                BuildRoster();
                BuildBattlePrefabs();
            });
        }

        // Each area's assets, in its own file.
        static partial void BuildEffects();
        static partial void BuildRoster();
        static partial void BuildBattlePrefabs();
    }
}
