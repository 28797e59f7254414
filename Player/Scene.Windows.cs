/*
 * Window shares one windows panel and one rects holder, both made on the first call. It turns a
 * new or given object into a dockable window with hide and show rects, motion speeds, a timeout
 * and a help node.
 */
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scene
    {
        /// <summary>
        /// These are null until the first Window call, and the UI build walks windows for every
        /// window made by then.
        /// </summary>
        static Transform windows, rects;

        /// <summary>A dockable window under the windows panel (a new object, or the given one); its hide and show rects sit apart from it.</summary>
        public static WindowController Window(string name, GameObject go = null)
        {
            if (windows == null)
            {
                windows = Node("Windows", canvas).transform;
                rects = Node("Window Rects", canvas).transform;
            }
            if (go != null) go.transform.SetParent(windows, false);
            var w = (go ?? Node(name, windows)).AddComponent<WindowController>();
            w.gc = Single<GlobalControls>();
            w.rect = (RectTransform)w.transform;
            w.hide = (RectTransform)Node(name + " Hide", rects).transform;
            // The hide rect sits 2000 units below the origin at a tenth of full size.
            w.hide.position = new Vector3(0, -2000, 0);
            w.hide.localScale = new Vector3(0.1f, 0.1f, 1);
            w.show = (RectTransform)Node(name + " Show", rects).transform;
            w.speedHideScale = w.speedShowScale = 20;
            w.speedHidePosition = w.speedShowPosition = 20000;
            w.timeOut = 100;
            w.helpInfo = Node(name + " Help", w.transform);
            return w;
        }
    }
}
