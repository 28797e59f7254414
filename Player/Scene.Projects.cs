using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scene
    {
        /// <summary>The file menu, the save, import and new-project windows and the loading overlay.</summary>
        static partial void BuildProjects()
        {
            var gc = Single<GlobalControls>();
            var bm = Single<BeatMachine>();
            Transform t = gc.transform;
            WindowController save = Window("Save Window");
            gc.saveWindow = save.gameObject;
            gc.saveInput = bm.exportAs = Control<InputField>("Save Input", save.transform);
            gc.namedSaveButton = Control<Button>("Named Save Button", save.transform);
            gc.importWindow = Window("Import Window");
            gc.newProjectDialog = Window("New Project Dialog");
            bm.editTools4CreateMode = Window("Edit Tools");
            gc.fileDrop = Dropdown("File Menu", t, "File", "Save Project", "Save Project As", "Open Project", "New Project", "Export (.wav)");
            Wire(gc.fileDrop, gc, "FileOptions");
            gc.importDrop = Dropdown("Import Action", t, "Choose action", "Open project", "Import sample");
            gc.overlay = bm.overlay = Node("Overlay", canvas);
            Node("Overlay Text", gc.overlay.transform).AddComponent<Text>();
            gc.playButtonImage = Control<Image>("Play Button", t);
            gc.playSprite = gc.playButtonImage.sprite = new Sprite { name = "Play" };
            gc.pauseSprite = new Sprite { name = "Pause" };
        }
    }
}
