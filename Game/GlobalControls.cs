/*
 * Drives the app's file menu, transport buttons, undo history and project files, handing song and
 * effect data to a BeatMachine and an Effects object. Menu choices arrive by option text and open
 * a shared save window, an import file browser or a new-project dialog, and the save window's OK
 * either exports audio or writes a project depending on what opened it. A project file holds the
 * BeatMachine lines, then the Effects lines, then the tempo, and opening one splits the lines back
 * out by the counts in each block's marker line. Loading or starting a new project clears both
 * undo stacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class GlobalControls : MonoBehaviour
{
    public string activeWindow = "none";
    public BeatMachine bm;
    public Effects fx;
    public GameObject saveWindow;
    public InputField saveInput;
    public Button saveButton;
    public Button namedSaveButton;
    public WindowController importWindow;
    public Window3D importWindow3D;
    public Dropdown importDrop;
    public InputField importPath;
    public FileBrowser_Core f;
    public Slider tempoSli;
    public bool isPlaying = true;
    public GameObject overlay;
    public Sprite playSprite;
    public Sprite pauseSprite;
    public Image playButtonImage;
    public Dropdown fileDrop;
    private bool ready2Export;

    public Stack<UndoRedo> undoStack = new Stack<UndoRedo>();
    public Stack<UndoRedo> redoStack = new Stack<UndoRedo>();
    private bool needsNewProject;

    public WindowController newProjectDialog;

    /// <summary>
    /// True only when OpenButton docked the import window itself, so a finished load hides just a
    /// window it opened.
    /// </summary>
    private bool fileManOpened;

    public bool autoSaveOff = true;
    /// <summary>
    /// Time mark for autosaving, refreshed on each forced autosave and reset to 20 by
    /// CreateNewProject.
    /// </summary>
    private double t = 20;
    private string currentProjectName = string.Empty;

    private static ILogger logger = Debug.unityLogger;

    void Awake()
    {
        // Turns off output from Debug.unityLogger, so the Debug.Log calls below print nothing.
        logger.logEnabled = false;
        // Projects and undo steps write numbers with '.' between commas, so they are written and
        // read the same whatever the device's language.
        System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
    }

    public void FileOptions(int x)
    {
        // Index 0 is the dropdown's resting entry, so a call with 0, including the one the reset
        // at the end may trigger, does nothing.
        if (x != 0)
        {
            // A menu choice starts afresh: a "save first" whose name dialog was closed no longer
            // clears the song at the next save.
            needsNewProject = false;
            // Choices are matched by their shown text, so renaming an option without changing
            // these strings makes it do nothing.
            if (fileDrop.options[fileDrop.value].text.Equals("Save Project")) Save();

            else if (fileDrop.options[fileDrop.value].text.Equals("Save Project As"))
            {
                ready2Export = false;
                saveWindow.GetComponent<WindowController>().WorkAreaButton();
            }
            else if (fileDrop.options[fileDrop.value].text.Equals("Export (.wav)"))
            {
                ready2Export = true;
                saveWindow.GetComponent<WindowController>().WorkAreaButton();
            }
            else if (fileDrop.options[fileDrop.value].text.Equals("Open Project")) OpenButton();

            else if (fileDrop.options[fileDrop.value].text.Equals("New Project"))
            {
                newProjectDialog.WorkAreaButton();
            }
            // Resetting to the resting entry lets the same choice be picked again as a fresh value
            // change.
            fileDrop.value = 0;
        }
    }

    public void SaveProjectFirst(bool yes)
    {
        newProjectDialog.WorkAreaButton();
        // With a named project, Save writes it and CheckIfNewProject clears the song at once; with
        // no name, the clear waits until OkayButton saves under a typed name.
        if (yes)
        {
            Debug.Log("SaveProjectFirstYes");
            needsNewProject = true;
            Save();
        }
        else
        {
            Debug.Log("SaveProjectFirstNo");
            CreateNewProject();
        }
    }

    public void Play()
    {
        bm.PlayPause();
        // The sprite being shown decides the new state, so the icon and isPlaying stay in step
        // with each toggle of bm.PlayPause.
        if (playButtonImage.sprite == pauseSprite)
        {
            playButtonImage.sprite = playSprite;
            isPlaying = false;
        }
        else 
        {
            playButtonImage.sprite = pauseSprite;
            isPlaying = true;
        }
    }
    public void Stop(bool calledFromScript=false)
    {
        bm.Stop();
        playButtonImage.sprite = playSprite;
        isPlaying = false;
    }

    public void Undo()
    {
        // An empty stack is ignored, and each step moves the entry to the other stack before
        // running it, so undo and redo alternate the same UndoRedo object.
        if (undoStack.Count > 0)
        {
            // The log reads arg[0] and arg[1], so each UndoRedo here needs at least two arguments.
            Debug.Log("UNDO --> " + undoStack.Peek().func.Method + " -- " + undoStack.Peek().arg[0] + " -- " + undoStack.Peek().arg[1]);
            UndoRedo u = undoStack.Pop();
            redoStack.Push(u);
            u.Un();
        }
    }
    public void Redo()
    {
        if (redoStack.Count > 0)
        {
            Debug.Log("REDO --> " + redoStack.Peek().func.Method + " -- " + redoStack.Peek().arg[0] + " -- " + redoStack.Peek().arg[1]);
            UndoRedo r = redoStack.Pop();
            undoStack.Push(r);
            r.Re();
        }
    }

    #region Autosave/Save/Load
    /// <summary>
    /// Quitting, pausing and suspending each force a write, which still depends on autoSaveOff
    /// being cleared.
    /// </summary>
    void OnApplicationQuit()
    {
        AutoSaveNow();
    }
    void OnApplicationPause(bool pauseStatus)
    {
        AutoSaveNow();
    }
    void OnApplicationSuspend()
    {
        AutoSaveNow();
    }

    public void AutoSaveNow()
    {
        t = Time.deltaTime;
        AutoSaveFunction();
    }

    private IEnumerator AutoSave()
    {
        yield return new WaitForSeconds(0.5f);
        if (t + 200 < Time.deltaTime)
        {
            t = Time.deltaTime;
            AutoSaveFunction();
        }
    }

    public void AutoSaveFunction()
    {
        // autoSaveOff starts true, so nothing is written until it is set false.
        if (!autoSaveOff)
        {
            // An unnamed song goes to AutoSaved/untitled, but an empty unnamed song clears
            // lastSaved instead of writing a file.
            if (currentProjectName.Equals(string.Empty))
            {
                if (!bm.IsSongEmpty())
                {
                    Debug.Log("project saved");
                    string path = "AutoSaved/untitled";
                    PlayerPrefs.SetString("lastSaved", path);
                    WriteProjectFile(path);
                }
                else
                    PlayerPrefs.SetString("lastSaved", string.Empty);
            }
            else
            {
                Debug.Log("project saved");
                PlayerPrefs.SetString("lastSaved", "AutoSaved/" + currentProjectName);
                WriteProjectFile("AutoSaved/" + currentProjectName);
            }
        }
    }

    public void Save()
    {
        // "untitled" counts as no name, so a project loaded from the untitled autosave is asked
        // for a real name.
        if (currentProjectName.Equals(string.Empty) || currentProjectName.Equals("untitled"))
        {
            Debug.Log("SaveNoName");
            // The save window's OK writes a project, whatever opened the window last.
            ready2Export = false;
            // this game object should be the dialog your filemanager opens from when saving
            saveWindow.GetComponent<WindowController>().WorkAreaButton();
        }
        else
        {
            Debug.Log("SaveNamed");
            WriteProjectFile(currentProjectName);
            PlayerPrefs.SetString("lastSaved", currentProjectName);
            // A green flash on the file menu confirms a save under the current name.
            StartCoroutine(ColorSignal(fileDrop.gameObject, Color.green));
            CheckIfNewProject();
        }
    }

    public void OkayButton()
    {
        // ready2Export is set by the menu choice or Save that opened the shared save window, deciding
        // whether OK exports audio or writes a project.
        if (ready2Export)
        {
            // Both branches reject an empty name with a red flash and leave the window open.
            if (saveInput.text.Equals(string.Empty))
            {
                StartCoroutine(ColorSignal(saveInput.gameObject, Color.red));
            }
            else
            {
                saveWindow.GetComponent<WindowController>().WorkAreaButton();
                // The window is toggled before the export starts.
                bm.Export(true);
            }
        }
        else
        {
            if (saveInput.text.Equals(string.Empty))
            {
                StartCoroutine(ColorSignal(saveInput.gameObject, Color.red));
            }
            else
            {
                WriteProjectFile(saveInput.text);
                // The typed name becomes the current project, so later menu saves reuse it without
                // asking.
                currentProjectName = saveInput.text;
                PlayerPrefs.SetString("lastSaved", currentProjectName);
                StartCoroutine(ColorSignalAndClose(namedSaveButton.gameObject, Color.green));
                CheckIfNewProject();
            }
        }
    }

    public void WriteProjectFile(string fileName)
    {
        List<string> bmList = new List<string>();
        List<string> fxList = new List<string>();
        bmList = bm.SaveProject();
        fxList = fx.SaveProject();
        // The name may hold a folder, as in AutoSaved/untitled, which lands in Projects/AutoSaved;
        // an existing file is overwritten.
        string filePath = Application.persistentDataPath + "/Projects/" + fileName + ".vbm";

        // The layout must match OpenHelp: bm.SaveProject must begin with a marker line whose
        // second '-' field counts the lines after it, and likewise fx.SaveProject; the tempo is
        // always the last line.
        using (StreamWriter sw = new StreamWriter(filePath, false))
        {
            for (int i = 0; i < bmList.Count; i++)
                sw.WriteLine(bmList[i]);
            for (int i = 0; i < fxList.Count; i++)
                sw.WriteLine(fxList[i]);
            // save tempo
            sw.WriteLine(tempoSli.value);
        }
    }

    /// <summary>
    /// Flashes the image to the colour and back twice over about 0.6 seconds, then restores the
    /// colour it had.
    /// </summary>
    private IEnumerator ColorSignal(GameObject g, Color c)
    {
        // A press during the flash's first colour leaves the running flash to end it.
        if (g.GetComponent<Image>().color == c) yield break;
        Color original = g.GetComponent<Image>().color;
        g.GetComponent<Image>().color = c;
        yield return new WaitForSeconds(0.2f);
        g.GetComponent<Image>().color = original;
        yield return new WaitForSeconds(0.2f);
        g.GetComponent<Image>().color = c;
        yield return new WaitForSeconds(0.2f);
        g.GetComponent<Image>().color = original;
    }

    /// <summary>
    /// Flashes like ColorSignal, without the early exit, and toggles the save window once the flash
    /// ends.
    /// </summary>
    private IEnumerator ColorSignalAndClose(GameObject g, Color c)
    {
        Color original = g.GetComponent<Image>().color;
        g.GetComponent<Image>().color = c;
        yield return new WaitForSeconds(0.2f);
        g.GetComponent<Image>().color = original;
        yield return new WaitForSeconds(0.2f);
        g.GetComponent<Image>().color = c;
        yield return new WaitForSeconds(0.2f);
        g.GetComponent<Image>().color = original;
        saveWindow.GetComponent<WindowController>().WorkAreaButton();
    }

    #endregion

    #region Open
    public void OpenButton()
    {
        if (importWindow != null)
        {
            // The window is docked if it is hidden, or if it is shown but is not the window named
            // in activeWindow.
            if (!importWindow.active)
            {
                importWindow.DockButton();
                fileManOpened = true;
            }
            else if (!activeWindow.Equals(importWindow.gameObject.name))
            {
                importWindow.DockButton();
                fileManOpened = true;
            }
        }
        else if (importWindow3D)
        {
            importWindow3D.DockButton();
            fileManOpened = true;
        }
        f.OpenFolder(Application.persistentDataPath + "/Projects");
        // Selects the entry reading "Open project"; if several match, the last one is kept.
        for (int i = 0; i < importDrop.options.Count; i++)
        {
            if (importDrop.options[i].text.Equals("Open project"))
            {
                importDrop.value = i;

            }
        }
    }

    /// <summary>
    /// Loads without the overlay or Stop, and only when the file exists.
    /// </summary>
    public void OpenByFileNameOnStart(string fileName)
    {
        string path = Application.persistentDataPath + "/Projects/" + fileName + ".vbm";
        if (File.Exists(path))
            StartCoroutine(OpenHelp(path));
    }

    public void Open(string path)
    {
        overlay.GetComponentInChildren<Text>().text = "Loading... this could take awhile, please do not close the application.";
        // Raising the overlay's sibling index draws it over its siblings while the load runs.
        overlay.transform.SetSiblingIndex(99);
        Stop();
        StartCoroutine(OpenHelp(path));
    }

    private IEnumerator OpenHelp(string path)
    {
        // The one-second wait gives the overlay time to appear before the parsing blocks the
        // frame.
        yield return new WaitForSeconds(1);
        // The file name without ".vbm" becomes the project name, so a later Save writes under it.
        currentProjectName = Path.GetFileNameWithoutExtension(path);
        string[] lineArr = File.ReadAllLines(path);

        //seperator bm arr
        char[] sep = { '-' };
        string[] bmMarker = lineArr[0].Split(sep);
        string[] bmArr = new string[Int32.Parse(bmMarker[1])];
        Array.Copy(lineArr, 1, bmArr, 0, Int32.Parse(bmMarker[1]));
        bm.OpenProject(bmArr);

        //seperator fx arr
        char[] sep2 = { '-' };
        string[] fxMarker = lineArr[bmArr.Length + 1].Split(sep2);
        string[] fxArr = new string[Int32.Parse(fxMarker[1])];
        Array.Copy(lineArr, 2 + bmArr.Length, fxArr, 0, Int32.Parse(fxMarker[1]));
        fx.OpenProject(fxArr);

        // open tempo
        tempoSli.value = float.Parse(lineArr[lineArr.Length - 1]);
        // The undo history belongs to the song that was replaced.
        undoStack.Clear();
        redoStack.Clear();

        if (importWindow != null && fileManOpened)
        {
            importWindow.Hide();
            fileManOpened = false;
        }
        // Sending the overlay to index 0 puts it back behind its siblings.
        overlay.transform.SetSiblingIndex(0);
    }

    #endregion

    /// <summary>
    /// Any newly recorded action empties the redo stack, since those steps no longer follow from
    /// the current state.
    /// </summary>
    public void UndoPush(UndoRedo.Function f, string before, string after)
    {
        undoStack.Push(new UndoRedo(f, before, after));
        if (redoStack.Count > 0)
            redoStack.Clear();
    }

    public void CheckIfNewProject()
    {
        // The flag is cleared after the reset, so a later ordinary save leaves the song alone.
        if (needsNewProject)
        {
            Debug.Log("CheckIfNewProject");
            CreateNewProject();
            needsNewProject = false;
        }
    }

    public void CreateNewProject()
    {
        Debug.Log("CreateNewProject");

        // Clearing lastSaved and the project name means the next save asks for a name and the next
        // autosave of a non-empty song goes to AutoSaved/untitled.
        t = 20;
        PlayerPrefs.SetString("lastSaved", string.Empty);
        fx.ResetAllEffects();
        bm.ClearAll();
        undoStack.Clear();
        redoStack.Clear();
        saveInput.text = string.Empty;
        currentProjectName = string.Empty;
    }
}
