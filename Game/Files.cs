/*
 * Builds the app's sample library at startup. It creates the persistent folders and loads the
 * built-in default pack and any purchased packs from Resources. It then loads every file under
 * each folder in "Sample Packs" as its own pack. Every clip goes through Sort2Types, which files
 * it into one of twelve type lists by its filename suffix and into the pack at the given index,
 * while dropdown options are added in step with packs. Startup runs Awake, then FinishStart a
 * second later, then FirstDropdownSwitch two seconds after that. The generation coroutines merge
 * locally added lines of genre text files with server copies through aws, using per-genre line
 * counts kept in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class Files : MonoBehaviour
{
	public BeatMachine bm;

	/// <summary>
	/// Index 0 is always Default Pack, followed by purchased packs and then folder packs, and each
	/// index matches the dropdown option added with it.
	/// </summary>
	public List<SamPack> packs = new List<SamPack>();

	public List<Sample> kicks = new List<Sample>();
	public List<Sample> snares = new List<Sample>();
	public List<Sample> hats = new List<Sample>();
	public List<Sample> toms = new List<Sample>();
	public List<Sample> claps = new List<Sample>();
	public List<Sample> percs = new List<Sample>();
	public List<Sample> synths = new List<Sample>();
	public List<Sample> tones = new List<Sample>();
	public List<Sample> vocals = new List<Sample>();
	public List<Sample> cymbals = new List<Sample>();
	public List<Sample> others = new List<Sample>();
	public List<Sample> users = new List<Sample>();
	/// <summary>
	/// Filled by GetDirectories before LoadClips runs, since LoadClips looks up its directory here
	/// by position.
	/// </summary>
	DirectoryInfo[] diArr;
	public IAPManager iap;
	/// <summary>
	/// updated makes later sync calls skip unless goNow is passed, and resetPrefs forces every
	/// genre line count back to zero.
	/// </summary>
	public bool updated, resetPrefs;
	public AWS_Manager aws;
	/// <summary>
	/// Once a call without goNow has shown the no-connection notice, later calls without goNow do
	/// not show it again.
	/// </summary>
	bool noWifiTriggered;
	public GameObject syncText, loadingScreen;
	public GlobalControls gc;

	void Awake()
	{
		// A high sibling index draws the loading screen over its siblings until
		// FirstDropdownSwitch moves it back to index 0.
		loadingScreen.transform.SetSiblingIndex(99);
		string packPath = Application.persistentDataPath + "/Sample Packs"; //Checks to see if sample folder exists
		if (!Directory.Exists(packPath))
		{
			Directory.CreateDirectory(packPath);
		}
		if (!Directory.Exists(packPath + "/User Pack")) //Checks to see if User Pack folder exists
		{
			Directory.CreateDirectory(packPath + "/User Pack");
		}
		// Option 0 and packs[0] are both the default pack, and later packs keep the two lists at
		// the same indices.
		bm.beatMachDrop.ClearOptions();
		bm.beatMachDrop.options.Add(new Dropdown.OptionData { text = "Default Pack" });
		// LoadAll is used here for the names only. Each clip is loaded again by name and
		// instantiated, so the rename in Sort2Types changes the copy rather than the loaded asset.
		Object[] samps = Resources.LoadAll("DefaultPack");
		packs.Insert(0, new SamPack());
		packs[0].name = "Default Pack";
		foreach (Object o in samps)
		{
			AudioClip clip = Instantiate(Resources.Load("DefaultPack/" + o.name, typeof(AudioClip))) as AudioClip;
			Sort2Types(clip, o.name, 0);
		}

		//Create the reocording folder in the Persistant path
		if (!Directory.Exists(Application.persistentDataPath + "/Recordings"))
		{
			Directory.CreateDirectory(Application.persistentDataPath + "/Recordings");
		}
		//Create the Project folders in the Persistant path
		if (!Directory.Exists(Application.persistentDataPath + "/Projects"))
		{
			Directory.CreateDirectory(Application.persistentDataPath + "/Projects");
		}

		if (!Directory.Exists(Application.persistentDataPath + "/Projects/AutoSaved"))
		{
			Directory.CreateDirectory(Application.persistentDataPath + "/Projects/AutoSaved");
		}
		//Get all files from assets and folders

		StartCoroutine(FinishStart());
	}


    /// <summary>
    /// Waits for the WWW request, then writes its bytes to fileN.
    /// </summary>
    IEnumerator WriteDaFile(WWW www, string fileN) {
        yield return www;
        if (www.isDone)
            File.WriteAllBytes(fileN, www.bytes);
    }

    /// <summary>
    /// The one-second wait runs before purchased packs are added, which gives them the indices
    /// right after Default Pack and ahead of the folder packs.
    /// </summary>
    IEnumerator FinishStart()
    {
        yield return new WaitForSeconds(1);
        CheckIfSamplePacksAreOwned();
        //Foreach directory in persitent data, grab the content (search sub directories as well)
        DirectoryInfo di = new DirectoryInfo(Application.persistentDataPath + "/Sample Packs");
        diArr = di.GetDirectories();
        for (int i = 0; i < diArr.Length; i++)
        {
            // packNum is read before the Add, so it is the index the new pack receives.
            int packNum = packs.Count;
            //Adds a new option to the dropdown and create a new sample pack
            bm.beatMachDrop.options.Add(new Dropdown.OptionData { text = diArr[i].Name });
            packs.Add(new SamPack());
            packs[packNum].name = diArr[i].Name;
            // LoadClips only starts coroutines, so this pack's samples arrive over later frames,
            // after the loop has finished.
            LoadClips(i, packNum);
        }

        if (!Directory.Exists(Application.persistentDataPath + "/GenData"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/GenData");
        }

        // A genre file is copied to GenData only when it is missing, so files changed by a sync
        // survive later starts.
        Object[] genres = Resources.LoadAll("Genres");
        foreach (Object o in genres)
        {
            if (!File.Exists(Application.persistentDataPath + "/GenData/" + o.name + ".txt"))
            {
                TextAsset file = Resources.Load<TextAsset>("Genres/" + o.name);
                File.WriteAllBytes(Application.persistentDataPath + "/GenData/" + o.name + ".txt", file.bytes);
            }
        }
        StartCoroutine(FirstDropdownSwitch());
    }

    /// <summary>
    /// Reloads the folder packs in place, on the rule that they are the last diArr.Length entries
    /// of packs and are in directory order. For example, with 5 packs and 2 folders, indices 3 and
    /// 4 are reloaded. If folders changed since the packs were built, the indices no longer line
    /// up.
    /// </summary>
    public void RefreshSamplesInExistingPacks() {
        DirectoryInfo di = new DirectoryInfo(Application.persistentDataPath + "/Sample Packs");
        diArr = di.GetDirectories();
        int packNum = packs.Count - diArr.Length;
        for (int i = 0; i < diArr.Length; i++)
        {
            // The pack's samples leave the type lists too, as LoadClips adds them there again.
            foreach (List<Sample> typeList in new List<Sample>[] { kicks, snares, hats, toms, claps, percs, synths, tones, vocals, cymbals, others, users })
                typeList.RemoveAll(packs[packNum].samps.Contains);
            packs[packNum].samps.Clear();
            LoadClips(i, packNum);
            packNum++;
        }
        // RefreshPack runs after a fixed 2.4 second wait, not when the clip loads have finished.
        StartCoroutine(DelayedRefresh());
    }

    IEnumerator DelayedRefresh() {
        yield return new WaitForSeconds(2.4f);
        bm.RefreshPack();
    }

    /// <summary>
    /// Ends startup by opening the project named in "lastSaved" if it is non-empty, or by starting
    /// playback otherwise. It then hides the loading screen and marks startup as over for iap and
    /// autosave.
    /// </summary>
    IEnumerator FirstDropdownSwitch()
    {
        yield return new WaitForSeconds(2);
        bm.byPack.isOn = false;
        if (PlayerPrefs.HasKey("lastSaved") && !PlayerPrefs.GetString("lastSaved").Equals(string.Empty))
        {
            gc.OpenByFileNameOnStart(PlayerPrefs.GetString("lastSaved"));
        }
        else {
            gc.Play();
        }
		loadingScreen.transform.SetSiblingIndex(0);
		iap.startUpIsOver = true;
        gc.autoSaveOff = false;
	}

    /// <summary>
    /// Every file in the folder and its subfolders is requested, whatever its extension.
    /// </summary>
    public void LoadClips(int dirNum, int packNum)
    {
        FileInfo[] info = diArr[dirNum].GetFiles("*.*", SearchOption.AllDirectories);
        foreach (FileInfo file in info)
        {
            StartCoroutine(LoadClip2Pack(file, packNum));
        }
    }
    IEnumerator LoadClip2Pack(FileInfo file, int packNum)
    {
        using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip("file://" + file.FullName, AudioType.WAV))
        {
            yield return www.Send();
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log(www.error);
            }
            else
            {
                AudioClip clip = DownloadHandlerAudioClip.GetContent(www);
                Sort2Types(clip, Path.GetFileNameWithoutExtension(file.Name), packNum);
            }
        }
    }
    /// <summary>
    /// Adds one clip to a type list and to packs[packNum]. The name is split on "_" and "."; the
    /// last piece selects the type and the earlier pieces, joined with "_", become the clip name.
    /// For example, "Deep_Kick_k" splits into ["Deep","Kick","k"], is named "Deep_Kick" and goes to
    /// kicks.
    /// </summary>
    public void Sort2Types(AudioClip clip, string file, int packNum)
    {
        string[] values = file.Split(new string[] { "_", "." }, System.StringSplitOptions.None);//this is so any number of underscores can be in a file name while being put to the right samp prefab
        clip.name = string.Empty;
        Sample sample;
        // A name with no separator, such as "Snare", keeps its full text as the name and goes to
        // users.
        if (values.Length > 1)
        {
            sample = new Sample(clip);
            int lastIndex = values.Length - 1;
            for (int i = 0; i < lastIndex; i++)
            {
                if (i == 0)
                {
                    clip.name += values[i];
                }
                else {
                    clip.name = clip.name + "_" + values[i];
                }
            }
            // The suffix codes are case-sensitive: k kick, s snare, h hat, t tom, c clap, p perc,
            // n synth, e tone, v vocal, y cymbal, o other. Any other suffix, for example "Loop_x",
            // falls through to users, and its suffix is still dropped from the name.
            if (values[lastIndex].Equals("k"))
            {
                sample.sprite = bm.kickImg;
                kicks.Add(sample);
            }
            else if (values[lastIndex].Equals("s"))
            {
                sample.sprite = bm.snareImg;
                snares.Add(sample);
            }
            else if (values[lastIndex].Equals("h"))
            {
                sample.sprite = bm.hatImg;
                hats.Add(sample);
            }
            else if (values[lastIndex].Equals("t"))
            {
                sample.sprite = bm.tomImg;
                toms.Add(sample);
            }
            else if (values[lastIndex].Equals("c"))
            {
                sample.sprite = bm.clapImg;
                claps.Add(sample);
            }
            else if (values[lastIndex].Equals("p"))
            {
                sample.sprite = bm.percImg;
                percs.Add(sample);
            }
            else if (values[lastIndex].Equals("n"))
            {
                sample.sprite = bm.synthImg;
                synths.Add(sample);
            }
            else if (values[lastIndex].Equals("e"))
            {
                sample.sprite = bm.toneImg;
                tones.Add(sample);
            }
            else if (values[lastIndex].Equals("v"))
            {
                sample.sprite = bm.vocalImg;
                vocals.Add(sample);
            }
            else if (values[lastIndex].Equals("y"))
            {
                sample.sprite = bm.cymbalImg;
                cymbals.Add(sample);
            }
            else if (values[lastIndex].Equals("o"))
            {
                sample.sprite = bm.otherImg;
                others.Add(sample);
            }
            else
            {
                sample.sprite = bm.userImg;
                users.Add(sample);
            }
        }
        else {
            clip.name = values[0];
            sample = new Sample(clip);
            sample.sprite = bm.userImg;
            users.Add(sample);
        }
        // Every sample ends up in both a type list and its pack, so removing a pack's samples
        // means clearing both.
        packs[packNum].samps.Add(sample);
    }

    /// <summary>
    /// packName serves as both the Resources folder and the dropdown label. Inserting at Count
    /// appends, so the pack index and the option index stay equal.
    /// </summary>
    public void Asset2Folder(string packName)
    {
        int packNum = packs.Count;
        bm.beatMachDrop.options.Add(new Dropdown.OptionData { text = packName });
        Object[] samps = Resources.LoadAll(packName);
        packs.Insert(packNum, new SamPack());
        packs[packNum].name = packName;
        foreach (Object o in samps)
        {
            AudioClip clip = Instantiate(Resources.Load(packName + "/" + o.name, typeof(AudioClip))) as AudioClip;
            Sort2Types(clip, o.name, packNum);
        }
    }

	/// <summary>
	/// Stops playback, empties every list and the dropdown, and rebuilds them in the same order as
	/// startup, without the startup delays.
	/// </summary>
	public void LoadNewPurchase()
	{
		bm.gc.Stop(false);
        bm.firstTimeDrop = false;
		bm.byPack.isOn = true;
		packs.Clear();
		kicks.Clear();
		snares.Clear();
		toms.Clear();
		tones.Clear();
		synths.Clear();
		hats.Clear();
		percs.Clear();
		others.Clear();
		claps.Clear();
		vocals.Clear();
		cymbals.Clear();
		users.Clear();
		string packPath = Application.persistentDataPath + "/Sample Packs";
		bm.beatMachDrop.ClearOptions();
		bm.beatMachDrop.options.Add(new Dropdown.OptionData { text = "Default Pack" });
		Object[] samps = Resources.LoadAll("DefaultPack");
		packs.Insert(0, new SamPack());
		packs[0].name = "Default Pack";
		foreach (Object o in samps)
		{
			AudioClip clip = Instantiate(Resources.Load("DefaultPack/" + o.name, typeof(AudioClip))) as AudioClip;
			Sort2Types(clip, o.name, 0);
		}
		CheckIfSamplePacksAreOwned();
		DirectoryInfo di = new DirectoryInfo(packPath);
		diArr = di.GetDirectories();
		for (int i = 0; i < diArr.Length; i++)
		{
			int packNum = packs.Count;
			bm.beatMachDrop.options.Add(new Dropdown.OptionData { text = diArr[i].Name });
			packs.Add(new SamPack());
			packs[packNum].name = diArr[i].Name;
			LoadClips(i, packNum);
		}
        // The dropdown reset is delayed 2.4 seconds to give the clip coroutines time to fill the
        // packs.
        StartCoroutine(SecondDropdownSwitch());
	}

    /// <summary>
    /// If the value is already 0, it is first set to 1, because setting a Dropdown to its current
    /// value raises no change event; the final set to 0 then reselects the default pack.
    /// </summary>
    IEnumerator SecondDropdownSwitch() {
        yield return new WaitForSeconds(2.4f);
        bm.firstTimeDrop = false;
        if (bm.beatMachDrop.value == 0)
        {
            bm.beatMachDrop.value = 1;
            bm.firstTimeDrop = false;
        }
        bm.beatMachDrop.value = 0;
    }

    /// <summary>
    /// A pack counts as owned when PlayerPrefs has its product key. Packs are added in this fixed
    /// order, which sets their indices, and each name must match its Resources folder.
    /// </summary>
    public void CheckIfSamplePacksAreOwned()
    {
        if (PlayerPrefs.HasKey(iap.product_spatial_layered_01))
        {
            Asset2Folder("Spatial Layered 01");
        }

        if (PlayerPrefs.HasKey(iap.product_synths_and_tones_01))
        {
            Asset2Folder("Synths and Tones 01");
        }
        if (PlayerPrefs.HasKey(iap.product_heavy_kicks_01))
        {
            Asset2Folder("Heavy Kicks 01");
        }
        if (PlayerPrefs.HasKey(iap.product_spatial_layered_02))
        {
            Asset2Folder("Spatial Layered 02");
        }
        if (PlayerPrefs.HasKey(iap.product_vocals_01))
        {
            Asset2Folder("Vocals 01");
        }
        if (PlayerPrefs.HasKey(iap.product_sound_fx_01))
        {
            Asset2Folder("Sound Fx 01");
        }
        if (PlayerPrefs.HasKey(iap.product_found_sounds_01))
        {
            Asset2Folder("Found Sounds 01");
        }
        if (PlayerPrefs.HasKey(iap.product_glitch_01))
        {
            Asset2Folder("Glitch 01");
        }
        if (PlayerPrefs.HasKey(iap.product_synths_and_tones_02))
        {
            Asset2Folder("Synths and Tones 02");
        }
        if (PlayerPrefs.HasKey(iap.product_synths_and_tones_03))
        {
            Asset2Folder("Synths and Tones 03");
        }
        if (PlayerPrefs.HasKey(iap.product_big_drum_pack_01))
        {
            Asset2Folder("Big Drum Pack 01");
        }
    }

    public void UpdateGenerationFiles(bool goNow)
    {
        //Check if data for the generation is owned, if so contact the server for new data sets
        StartCoroutine(UpdateGenerationFilesHelper(goNow));
    }

    /// <summary>
    /// The half-second wait runs before the check. Nothing happens if a sync already ran, unless
    /// goNow is set.
    /// </summary>
    IEnumerator UpdateGenerationFilesHelper(bool goNow) {
        yield return new WaitForSeconds(.5f);
        if (!updated || goNow)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)//not reachable requires permission to check internet status!
            {
                // A missing "House-Techno-lineCount" key is taken to mean the counts were never
                // set up, so every genre is zeroed.
                if (!PlayerPrefs.HasKey("House-Techno-lineCount") || resetPrefs)
                {
                    Object[] genres = Resources.LoadAll("Genres");
                    foreach (Object o in genres)
                    {
                        PlayerPrefs.SetInt(o.name + "-lineCount", 0);
                    }
                }
                // The upgrade overwrites the local genre files with server data; without it, the
                // server copy goes to a temp file and the local files stay unchanged.
                if (PlayerPrefs.HasKey(iap.product_generation_upgrade_01))
                {
                    StartCoroutine(UpdateGenerationUpgraded());
                }
                else
                {
                    StartCoroutine(UpdateGenerationTemp());
                }
                // Only a call that starts a sync sets updated, so calls while offline can try
                // again.
                updated = true;
            }
            else {
                if (!noWifiTriggered && PlayerPrefs.HasKey(iap.product_generation_upgrade_01))
                {
                    StartCoroutine(NoInternet(goNow));
                }
            }
        }
    }

    /// <summary>
    /// Shows the notice for four seconds. Only calls without goNow set noWifiTriggered.
    /// </summary>
    IEnumerator NoInternet(bool goNow) {
        syncText.GetComponent<Text>().text = "No wifi / data...";
        syncText.SetActive(true);
        yield return new WaitForSeconds(4);
        syncText.SetActive(false);
        if (!goNow)
        {
            noWifiTriggered = true;
        }
    }

    IEnumerator UpdateGenerationUpgraded()
    {
        Debug.Log("Upgraded");
        syncText.GetComponent<Text>().text = "Syncing data...";
        syncText.SetActive(true);
        Object[] genres = Resources.LoadAll("Genres");
        foreach (Object o in genres)
        {
            int lineCount = PlayerPrefs.GetInt(o.name + "-lineCount");
            Debug.Log("LineCount " + lineCount);
            if (lineCount == 0)
            {
                aws.DownloadAndOverwrite(o.name);
            }
            else
            {
                string path = Application.persistentDataPath + "/GenData/" + o.name + ".txt";
                  // The local file is read before the download, because the download overwrites
                  // the same path.
                  string[] localFile = File.ReadAllLines(path);
                aws.DownloadAndOverwrite(o.name);
                // The download is given a fixed four seconds, and the file is then read as it
                // stands.
                yield return new WaitForSeconds(4);//allow for file to download
                // If lineCount is larger than the local line count, nothing is appended or
                // uploaded, but the count is still reset below.
                if (lineCount <= localFile.Length)
                {
                    syncText.GetComponent<Text>().text = "Training " + o.name + "...";
                    Debug.Log(o.name);
                    string newlyAddedText = File.ReadAllText(path);
                    using (StreamWriter sw = File.AppendText(path))
                    {
                        for (int i = localFile.Length - lineCount; i < (localFile.Length); i++)
                        {
                            // Lines are split on "#". Fields 1 and 2 together are the duplicate
                            // test, so each line needs at least three fields.
                            string[] value = localFile[i].Split(new string[] { "#" }, System.StringSplitOptions.None);
                            if (!newlyAddedText.Contains(value[1] + "#" + value[2])) //is there a lingering question?
                            {
                                sw.WriteLine(localFile[i]);
                                Debug.Log("Writing: " + localFile[i]);
                            }
                        }
                    }
                    yield return new WaitForSeconds(4);//allow for file to upload to server
                    aws.Upload(o.name);
                }
            }
            // Each genre's count goes back to zero whether or not anything was uploaded.
            PlayerPrefs.SetInt(o.name + "-lineCount", 0);
        }

        yield return new WaitForSeconds(2);
        syncText.SetActive(false);
    }

    /// <summary>
    /// Runs the same merge as UpdateGenerationUpgraded, but it downloads into GenData/temp.txt,
    /// merges and uploads from there, and skips genres with a zero count entirely.
    /// </summary>
    IEnumerator UpdateGenerationTemp()
    {
        string path = string.Empty;
        Object[] genres = Resources.LoadAll("Genres");
        foreach (Object o in genres)
        {
            int lineCount = PlayerPrefs.GetInt(o.name + "-lineCount");
            if (lineCount != 0)
            {
                path = Application.persistentDataPath + "/GenData/" + o.name + ".txt";
                string[] localFile = File.ReadAllLines(path);
                aws.Download2Temp(o.name);
                // path is switched to temp.txt only after the local genre file has been read, so
                // the append and the final delete both act on temp.txt.
                path = Application.persistentDataPath + "/GenData/temp.txt";
                yield return new WaitForSeconds(4);//allow for file to download
                if (lineCount <= localFile.Length)
                {
                    string newlyAddedText = File.ReadAllText(path);
                    using (StreamWriter sw = File.AppendText(path))
                    {
                        for (int i = localFile.Length - lineCount; i < (localFile.Length); i++)
                        {
                            string[] value = localFile[i].Split(new string[] { "#" }, System.StringSplitOptions.None);
                            if (!newlyAddedText.Contains(value[1] + "#" + value[2])) //is there a lingering question?
                            {
                                sw.WriteLine(localFile[i]);
                            }
                        }
                    }
                    yield return new WaitForSeconds(4);//allow for file to upload to server
                    aws.UploadTemp(o.name);
                }
            }
            PlayerPrefs.SetInt(o.name + "-lineCount", 0);
        }
        yield return new WaitForSeconds(2);
        // temp.txt is deleted after all genres are done if any genre had a nonzero count.
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }
}
