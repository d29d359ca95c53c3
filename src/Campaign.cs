/*
 * Builds the ordered campaign level list from a text asset and loads levels from it by stage and
 * slot. Start parses CampaignList into LevelList. It resolves SMALL-> alternatives by screen
 * width, collects indices of entries marked with * or ~ into TrialHandoffList, and strips
 * disallowed characters. LoadSPLevel turns a stage and slot into a list index, finds a matching
 * level TextAsset (trying the small or mobile sets first), and hands it to LevelLoader.
 * LoadSPLevelNext and FindCurrentCampaignLevelIndex locate the current level by comparing stripped
 * names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
/*
 * This singleton holds all LevelGroups
 * 
 * THIS FILE CONTAINS: 1 class
 */
public class Campaign : MonoBehaviour
{
    public bool GenerateFullCampaignFile = false;
    public static Campaign Instance;

    public TextAsset CampaignList;
    public string[] LevelList;
    public int LevelsPerStage = 8;
    public int LevelsPerDemo
    {
        // Counts every marked entry, so a line marked with both * and ~ counts twice.
        get { return TrialHandoffList.Count; }
    }

    public bool ForceUseOfMobileLevels = true;

    public static int iLastSPLevel = -1;

    internal LevelCollection LevelCollection;

    internal int NumLevels { get { return LevelList.Length; } }
    /// <summary>
    /// Current stage; LoadSPLevel multiplies it by LevelsPerStage to get the first list index of
    /// the stage.
    /// </summary>
    public int Stage;

    public TextAsset[] CampaignLevels;
    public TextAsset[] CampaignLevelsMobile;
    public TextAsset[] CampaignLevelsSmall;

    /// <summary>
    /// Indices into LevelList of entries that carried a * or ~ marker in the campaign text.
    /// </summary>
    internal List<int> TrialHandoffList = new List<int>();
    void Start()
    {
        Instance = this;

        List<string> list = new List<string>();

        string levelText = CampaignList.text;
        // Splits on each newline character separately, so a CRLF file produces empty entries that
        // the filter below drops.
        LevelList = levelText.Split(System.Environment.NewLine.ToCharArray());

        foreach (string k in LevelList)
        {
            // Entries of three characters or fewer are dropped along with empty ones, and commas
            // are removed from the rest.
            if (!string.IsNullOrEmpty(k) && k.Length > 3)
            {
                list.Add(k.Replace(",", string.Empty));
            }
        }

        LevelList = list.ToArray();
        print("+_+_+_+_+_+__+_+_+_+_+_+_+_+ LevelList generated count of " + LevelList.Length);
        for (int i = 0; i < LevelList.Length; i ++)
        {
            // An entry like LevelASMALL->LevelB keeps LevelB when the camera width is below the
            // reference width and LevelA otherwise; with no CamMobile instance it keeps LevelA.
            if (LevelList[i].Contains("SMALL->"))
            {
                if (CamMobile.Instance && CamMobile.Width < CamMobile.Instance.ReferenceWidth)
                {
                    int x = LevelList[i].IndexOf("SMALL->");
                    // Seven is the length of the SMALL-> marker, so the substring starts just
                    // after it.
                    x += 7;
                    LevelList[i] = LevelList[i].Substring(x);
                }
                else
                {
                    int x = LevelList[i].IndexOf("SMALL->");
                    LevelList[i] = LevelList[i].Substring(0, x);
                }
            }
        }

        // Markers are removed after the SMALL-> split, so only a marker on the kept alternative is
        // counted.
        for (int j = 0; j < LevelList.Length; j++)
        {
            if (LevelList[j].Contains("*"))
            {
                LevelList[j] = LevelList[j].Replace("*", string.Empty);
                TrialHandoffList.Add(j);
            }
        }

        for (int j = 0; j < LevelList.Length; j++)
        {
            if (LevelList[j].Contains("~"))
            {
                LevelList[j] = LevelList[j].Replace("~", string.Empty);
                TrialHandoffList.Add(j);
            }
        }

        for (int j = 0; j  < LevelList.Length; j ++)
        {
            // Strip runs last, so stored names contain only allowed characters and compare
            // directly with stripped names elsewhere.
            LevelList[j] = Strip(LevelList[j]);
        }

        if (GenerateFullCampaignFile)
        {
            // Runs ten seconds after start.
            Invoke("SaveCampaign", 10);
        }
	}

    void Update()
    {
        
    }

    /// <summary>
    /// Loads each listed level through StorageHandler, spinning until it is ready, and collects the
    /// levels in a LevelCollection. It then serializes the collection as XML into
    /// Resources/Levels/fullCampaign.xml under the project data path.
    /// </summary>
    private void SaveCampaign()
	{
	    int count = 0;
		LevelCollection col = new LevelCollection();
		for (int i = 0; i < LevelList.Length; i++)
		{
			StorageHandler.ScheduleLoadLevel(LevelList[i]);
			while (!StorageHandler.ReadyToRetrieveLevel) { }
			
			Level lvl = new Level();
			StorageHandler.RetrieveLevelSP(ref lvl);
			col.Levels.Add(lvl);

		    count++;
		}
        print(count + " levels added to collection.");
		
		string path = Application.dataPath + "/Resources/Levels/fullCampaign.xml";
		FileStream streamout = File.Create(path);

		XmlSerializer xs = new XmlSerializer(typeof(LevelCollection));
		xs.Serialize(streamout, col);
		streamout.Close();

        print("++++++++++++ New collection saved.");
        
	}

    public void LoadSPLevel(int i)
    {
        // For example Stage 2, LevelsPerStage 8 and i 3 give index 19.
        int levelIndex = Stage * LevelsPerStage + i;
        string txt = LevelList[levelIndex];
        txt = Strip(txt);
        TextAsset sel = null;

        // Small levels are tried when the screen is narrower than the reference width, mobile
        // levels otherwise; the first asset whose stripped name contains the entry is taken, so
        // array order decides between assets whose names both contain it.
        if (XNAGame.IsMobile || ForceUseOfMobileLevels)
        {
            if (CamMobile.Width < CamMobile.Instance.ReferenceWidth)
            {
                for (int j = 0; j < CampaignLevelsSmall.Length; j++)
                {
                    if (Strip(CampaignLevelsSmall[j].name).Contains(txt))
                    {
                        sel = CampaignLevelsSmall[j];
                        print("Level lookup: found");
                        break;
                    }
                }
            }
            else
            {
                for (int j = 0; j < CampaignLevelsMobile.Length; j++)
                {
                    if (Strip(CampaignLevelsMobile[j].name).Contains(txt))
                    {
                        sel = CampaignLevelsMobile[j];
                        break;
                    }
                }
            }
        }
        else
        {
            print("Level lookup: not mobile");
        }

        // Falls back to the standard levels when no mobile or small asset matched, or on
        // non-mobile runs.
        if (!sel)
        {
            for (int j = 0; j < CampaignLevels.Length; j++)
            {
                if (Strip(CampaignLevels[j].name).Contains(txt))
                {
                    sel = CampaignLevels[j];
                    break;
                }
            }
        }

        if (sel)
        {
            LevelLoader.Instance.DropInLevel = sel;
            LevelLoader.Instance.LoadDropIn();
            // The flat list index is recorded, not the slot within the stage.
            LevelLoader.SetCampaignLevelIndex(levelIndex);
        }
        else
        {
            LevelLoader.FailToLoad("Campaign Level");
        }
    }

	/// <summary>
	/// Waits one frame, then until any camera transition ends, before loading the slot in the
	/// current Stage.
	/// </summary>
	public System.Collections.IEnumerator loadSPLevelNext(int i)
	{
		yield return null;
		while (CamTransition.IsTransitioning)
			yield return null;
		
		LoadSPLevel(i);
	}
	
	public void LoadSPLevelNext()
    {
        int i = 0;
        // After this loop i is the found entry's index plus one, which is the next entry's index;
        // if the current level isn't found, i equals the list length.
        foreach (string k in LevelList)
        {
            i++;
            if (Strip(k) == Strip(LevelLoader.LevelCurrent.Name))
                break;
        }

        // Nothing loads when the current level is last or not in the list.
        if (i >= LevelList.Length)
            return;

        // With LevelsPerStage 8 and i 8, Stage becomes 1 and the slot 0, so the next load uses
        // index 8.
        int stage = i / LevelsPerStage;
        Stage = stage;

        int nextlevel = i % LevelsPerStage;

        LevelLoader.SetLoadingScreenText(Campaign.Instance.LevelList[Campaign.Instance.Stage * Campaign.Instance.LevelsPerStage + nextlevel], true);

		StartCoroutine(loadSPLevelNext(nextlevel));
    }

    public static int FindCurrentCampaignLevelIndex()
    {
        // Returns the zero-based index of the current level, or -1 when it isn't listed.
        int i = -1;
        foreach (string lvl in Instance.LevelList)
        {
            i++;
            if (Strip(lvl) == Strip(LevelLoader.LevelCurrent.Name))
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Strip keeps only these characters: letters, digits, space and common punctuation survive,
    /// while characters such as carriage returns or tabs are removed.
    /// </summary>
    private static string allowedChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz1234567890-+=_`,.?!@#$%^&*()'~<> :/";
    public static string Strip(string str)
    {
        // Walks backward so removing a character doesn't shift positions not yet checked; for
        // example Level1 followed by a carriage return becomes Level1.
        for (int i = str.Length - 1; i >= 0; i--)
        {
            if (!allowedChars.Contains(str[i].ToString()))
            {
                str = str.Remove(i, 1);
            }
        }

        return str;
    }
}
