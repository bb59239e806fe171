// The select view.
using UnityEngine;
using static Play.Kit;

namespace Play
{
    public static partial class SceneBuilder
    {
        static void BuildSelectView(GameObject select)
        {
            select.Add<garterexGame_SelectView>();
        }
    }
}
