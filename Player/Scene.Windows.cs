using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scene
    {
        static Transform windows, rects;

        /// <summary>A dockable window under the windows panel; its hide and show rects sit apart from it.</summary>
        public static WindowController Window(string name)
        {
            if (windows == null)
            {
                windows = Node("Windows", canvas).transform;
                rects = Node("Window Rects", canvas).transform;
            }
            var w = Node(name, windows).AddComponent<WindowController>();
            w.gc = Single<GlobalControls>();
            w.rect = (RectTransform)w.transform;
            w.hide = (RectTransform)Node(name + " Hide", rects).transform;
            w.hide.position = new Vector3(0, -2000, 0);
            w.hide.localScale = new Vector3(0.1f, 0.1f, 1);
            w.show = (RectTransform)Node(name + " Show", rects).transform;
            w.speedHideScale = w.speedShowScale = 20;
            w.speedHidePosition = w.speedShowPosition = 20000;
            w.timeOut = 100;
            return w;
        }
    }
}
