using UnityEngine;

namespace Player
{
    public static partial class Scene
    {
        /// <summary>The 3D window (the visualizer's), in the work area, with its hide and show places.</summary>
        static partial void BuildWindows()
        {
            var gc = Single<GlobalControls>();
            Transform tools = Node("Work Area", null).transform;
            var w = Node("Window 3D", tools).AddComponent<Window3D>();
            gc.importWindow3D = w;
            w.gc = gc;
            w.tools = tools;
            w.rectTrans = (RectTransform)w.transform;
            w.hide = Node("Window 3D Hide", null).transform;
            w.hide.position = new Vector3(0, -20, 0);
            w.show = Node("Window 3D Show", null).transform;
            w.speedHideScale = w.speedShowScale = 5;
            w.speedHidePosition = w.speedShowPosition = 50;
            w.timeOut = 100;
        }
    }
}
