using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scene
    {
        /// <summary>The generation data sync's status line, hidden until a sync shows it.</summary>
        static partial void BuildCloud()
        {
            var f = Single<Files>();
            f.syncText = Control<Text>("Sync Text", canvas).gameObject;
            f.syncText.SetActive(false);
        }
    }
}
