// Stand-in for the file browser plug-in (FileBrowser_Core, FileBrowser_UI, FileBrowser_Button): lists a
// folder's subfolders and files as buttons under a content transform.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens a folder: every child of content (except the template) is removed and each subfolder, then
/// each file, gets a button (ordinal name order): a child with an Image, a Button, a FileBrowser_Button and a child Text
/// with the entry's name. A folder's button opens that folder.
/// </summary>
public class FileBrowser_Core : MonoBehaviour
{
    /// <summary>Holds the entries; the app's SelectManager sits on it and leaves child 0 alone.</summary>
    public Transform content;
    /// <summary>When set (a hidden child 0 of content), each entry is a copy of it.</summary>
    public GameObject buttonTemplate;
    /// <summary>The folder last opened; null before any.</summary>
    public string currentFolder;

    public void OpenFolder(string path)
    {
        currentFolder = path;
        foreach (Transform child in content)
        {
            if (child.gameObject != buttonTemplate)
            {
                child.SetParent(null);
                Destroy(child.gameObject);
            }
        }
        string[] folders = Directory.GetDirectories(path);
        string[] files = Directory.GetFiles(path);
        Array.Sort(folders, StringComparer.Ordinal);
        Array.Sort(files, StringComparer.Ordinal);
        foreach (string folder in folders)
        {
            AddButton(FileBrowser_UI.ButtonType.Folder, folder);
        }
        foreach (string file in files)
        {
            AddButton(FileBrowser_UI.ButtonType.File, file);
        }
    }

    void AddButton(FileBrowser_UI.ButtonType type, string path)
    {
        GameObject entry = buttonTemplate != null ? Instantiate(buttonTemplate) : new GameObject();
        entry.transform.SetParent(content, false);
        entry.SetActive(true);
        entry.name = Path.GetFileName(path);
        if (entry.GetComponent<Image>() == null)
        {
            entry.AddComponent<Image>();
        }
        FileBrowser_Button button = entry.GetComponent<FileBrowser_Button>() ?? entry.AddComponent<FileBrowser_Button>();
        button._eType = type;
        button._sPath = path;
        button._tButton = entry.GetComponent<Button>() ?? entry.AddComponent<Button>();
        Text label = entry.GetComponentInChildren<Text>();
        if (label == null)
        {
            GameObject text = new GameObject("Text");
            text.transform.SetParent(entry.transform);
            label = text.AddComponent<Text>();
        }
        label.text = entry.name;
        if (type == FileBrowser_UI.ButtonType.Folder)
        {
            button._tButton.onClick.AddListener(() => OpenFolder(path));
        }
    }
}

public class FileBrowser_UI : MonoBehaviour
{
    public enum ButtonType { Drive, Folder, File }

    public FileBrowser_Core core;

    /// <summary>Lists the folder the core has open again.</summary>
    public void Refresh()
    {
        if (core.currentFolder != null)
        {
            core.OpenFolder(core.currentFolder);
        }
    }
}

/// <summary>One listed entry: its kind, its full path and its button.</summary>
public class FileBrowser_Button : MonoBehaviour
{
    public FileBrowser_UI.ButtonType _eType;
    public string _sPath;
    public Button _tButton;
}
