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
            Wire(gc.namedSaveButton, gc, "OkayButton");
            gc.fileDrop = Dropdown("File Menu", t, "File", "Save Project", "Save Project As", "Open Project", "New Project", "Export (.wav)");
            Wire(gc.fileDrop, gc, "FileOptions");

            // The import window holds the file browser: entries are copies of a hidden template at
            // child 0 of the content, on which the SelectManager sits. A tap on an entry calls
            // SetSelected with it; the okay button opens the selected file when the action reads
            // "Open project" (the entry SetSelected picks, 2, for a project file).
            WindowController import = Window("Import Window");
            gc.importWindow = import;
            gc.importDrop = Dropdown("Import Action", import.transform, "Choose action", "Import sample", "Open project");
            gc.f = Node("File Browser", import.transform).AddComponent<FileBrowser_Core>();
            gc.f.content = Node("Content", gc.f.transform).transform;
            gc.f.buttonTemplate = Control<Button>("Entry", gc.f.content).gameObject;
            gc.f.buttonTemplate.SetActive(false);
            var select = gc.f.content.gameObject.AddComponent<SelectManager>();
            select.action = gc.importDrop;
            select.unselected = Color.white;
            select.selected = new Color(0.3f, 0.6f, 1f);
            Button okay = Control<Button>("Okay Button", import.transform);
            select.okayButton = okay.gameObject;
            okay.gameObject.SetActive(false);
            okay.onClick.AddListener(() =>
            {
                foreach (Transform entry in gc.f.content)
                    if (entry.GetComponent<Image>().color == select.selected && select.action.options[select.action.value].text == "Open project")
                        gc.Open(entry.GetComponent<FileBrowser_Button>()._sPath);
            });

            gc.newProjectDialog = Window("New Project Dialog");
            Control<Button>("Save First", gc.newProjectDialog.transform).onClick.AddListener(() => gc.SaveProjectFirst(true));
            Control<Button>("Don't Save", gc.newProjectDialog.transform).onClick.AddListener(() => gc.SaveProjectFirst(false));
            bm.editTools4CreateMode = Window("Edit Tools");
            gc.overlay = bm.overlay = Node("Overlay", canvas);
            Node("Overlay Text", gc.overlay.transform).AddComponent<Text>();
            gc.playButtonImage = Control<Image>("Play Button", t);
            gc.playSprite = gc.playButtonImage.sprite = new Sprite { name = "Play" };
            gc.pauseSprite = new Sprite { name = "Pause" };
        }
    }
}
