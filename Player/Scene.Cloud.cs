using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scene
    {
        /// <summary>The generation data sync's status line, hidden until a sync shows it, and the loading screen among the canvas's panels.</summary>
        static partial void BuildCloud()
        {
            var f = Single<Files>();
            f.syncText = Control<Text>("Sync Text", canvas).gameObject;
            f.syncText.SetActive(false);
            f.loadingScreen = Node("Loading Screen", canvas);
        }
    }
}
