using UnityEngine;

namespace Player
{
    public static partial class Scene
    {
        /// <summary>The 3D windows in the work area, each with its hide and show places: the visualizer's below, the import window's above it.</summary>
        static partial void BuildWindows()
        {
            var gc = Single<GlobalControls>();
            Transform tools = Node("Work Area", null).transform;
            foreach (string name in new[] { "Visualizer Window", "Window 3D" })
            {
                var w = Node(name, tools).AddComponent<Window3D>();
                gc.importWindow3D = w;
                w.gc = gc;
                w.tools = tools;
                w.rectTrans = (RectTransform)w.transform;
                w.hide = Node(name + " Hide", null).transform;
                w.hide.position = new Vector3(0, -20, 0);
                w.show = Node(name + " Show", null).transform;
                w.speedHideScale = w.speedShowScale = 5;
                w.speedHidePosition = w.speedShowPosition = 50;
                w.timeOut = 100;
                w.helpInfo = Node(name + " Help", w.transform);
                w.helpInfo.SetActive(false);
            }
        }
    }
}
