/*
 * Drives two level menus built from XML files under Application.persistentDataPath. CreateLevels
 * lists the player's own levels from the levels folder and tracks the selected name in
 * strLoadLevelName. It creates new levels from a sanitised, de-duplicated name, deletes levels,
 * and hands off to LevelEditor2 by enabling the editor's canvas and hiding its own. CustomLevels
 * lists both own levels and subscribed workshop levels and marks which is which; on selection it
 * waits for a camera transition, then deserialises the XML into a Level for LevelLoader. Both
 * rebuild their lists by destroying old entry clones, instantiating a template once per file and
 * resizing the scroll panels to fit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

#region Level Scene Objects

/// <summary>
/// Menu for the player's own editable levels; the selected level name is the shared state read by
/// loading, deleting, button highlighting and edit-button visibility.
/// </summary>
public class CreateLevels : MonoBehaviour
{
    #region Esoteric Variables

    public static CreateLevels Instance;
    public LevelEditor2 Editor;
    public Canvas MainMenu;

    public RectTransform ScrollRect;
    public RectTransform LevelEntryTemplate;
    public RectTransform OffsetRect;
    public UnityEngine.UI.Button[] EditAndDeleteButtons;
    public UnityEngine.UI.Button UploadButton;
    public UnityEngine.UI.Button UnpublishButton;

    public Color SelectedButtonColor;
    public Color UnselectedButtonColor;
    public Color UnselectedTextColor = new Color(0.196078431f, 0.196078431f, 0.196078431f);

    public GameObject[] ScrollChildren;
    public DialogBox DeleteDialog;
    public DisableScrolling DisableScrolling;
    public DialogBox DialogBox;

    public Sprite SteamActionSprite;

    /// <summary>
    /// Clones made by refreshLevelList; each rebuild destroys them before creating new ones.
    /// </summary>
    private List<GameObject> LevelEntries = new List<GameObject>();
    /// <summary>
    /// Name of the selected or just-created level, without its folder or .xml extension.
    /// </summary>
    private string strLoadLevelName = String.Empty;

    private UnityEngine.UI.Button ActiveButton;
    private TouchScreenKeyboard Keyboard;
    /// <summary>
    /// False until the first list build; until then ResetPos does nothing and RefreshLevelList
    /// defers the build by two frames.
    /// </summary>
    private bool bInitSetupDone = false;

    private List<Vector4> ChildrenAnchors = new List<Vector4>();

    #endregion

    #region Custom Methods and Overrides

    /// <summary>
    /// Moves the scroll content back to the top edge while keeping its current height.
    /// </summary>
    public void ResetPos()
    {
        if (!bInitSetupDone)
            return;

        ScrollRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, ScrollRect.rect.height);
    }

    #endregion

    #region Mono Methods

    /// <summary>
    /// Names checked to decide whether the unpublish button appears.
    /// </summary>
    private List<string> PublishedList = new List<string>();
    /// <summary>
    /// Whitelist used by Strip: ASCII letters, digits, space and a set of punctuation marks;
    /// characters such as slash, backslash, colon and asterisk are dropped.
    /// </summary>
    string allowedChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz1234567890-+=_`,.!@#$%^&()'~ ";

    private void Start()
    {
        Instance = this;
    }

    public void Activate()
    {
        RefreshLevelList();
        GetComponent<Canvas>().enabled = true;
    }

    /// <summary>
    /// Polls the mobile on-screen keyboard opened by StartCapturingText; does nothing on other
    /// platforms or when no keyboard is open.
    /// </summary>
    private void Update()
    {
        if (!Application.isMobilePlatform)
            return;

        if (Keyboard == null)
            return;

        // A finished keyboard with empty text is neither accepted nor cleared, so polling
        // continues on later frames.
        if (Keyboard.done && !String.IsNullOrEmpty(Keyboard.text))
        {
            NewLevel(Keyboard.text);
            Keyboard = null;
        }
        else if (Keyboard.wasCanceled)
        {
            print("NEW LEVEL: Keyboard nulled.");
            Keyboard = null;
        }
    }

    /// <summary>
    /// Stripping runs before the duplicate check so the check sees the final file name: 'My:Level'
    /// becomes 'MyLevel', then 'MyLevel (2)' if MyLevel.xml exists. The name is kept in
    /// strLoadLevelName so the next list build highlights it.
    /// </summary>
    public void NewLevel(string text)
    {
        // Sanitize for nonstandard characters.
        text = Strip(text);
        // Check for extant file by that name and if so, append a number.
        text = CheckForExistingFilename(text);
        print("NEW LEVEL: Stripped and non-duplicated name is " + text);
        strLoadLevelName = text;
        Editor.NewLevel(text);
        Editor.GetComponent<Canvas>().enabled = true;
        Editor.TurnOn();
        gameObject.GetComponent<Canvas>().enabled = false;
    }

    /// <summary>
    /// Opens the level named by the clicked label directly, leaving strLoadLevelName unchanged.
    /// </summary>
    public void LoadLevel(Text text)
    {
        Editor.LoadLevel(text.text);
        Editor.GetComponent<Canvas>().enabled = true;
        Editor.TurnOn();
        gameObject.GetComponent<Canvas>().enabled = false;
    }

    #region Steam Methods

    /// <summary>
    /// Upload a level to workshop (triggered by UI).
    /// </summary>
    public void SteamUpload()
    {
        if (Steam2.Instance)
        {
        }
    }

    /// <summary>
    /// Unpublishes a level to workshop (triggered by UI).
    /// </summary>
    public void SteamUnpublish()
    {
        if (Steam2.Instance)
        {
        }
    }

    #endregion

    /// <summary>
    /// Opens whichever level strLoadLevelName holds, as set by SetLoadLevelName or NewLevel.
    /// </summary>
    public void LoadChosenLevel()
    {
        Editor.LoadLevel(strLoadLevelName);
        Editor.GetComponent<Canvas>().enabled = true;
        Editor.TurnOn();
        gameObject.GetComponent<Canvas>().enabled = false;
    }

    /// <summary>
    /// Selecting a name also shows the edit and delete buttons.
    /// </summary>
    public void SetLoadLevelName(Text text)
    {
        strLoadLevelName = text.text;
        SetEditButtonsVisibility(true);
    }

    private void SetLoadLevelName(string str)
    {
        strLoadLevelName = str;
        SetEditButtonsVisibility(true);
    }

    /// <summary>
    /// Resets every button under ScrollRect tagged CustomLevelButton to the unselected colors, then
    /// highlights the given one; passing null only clears the highlights and leaves ActiveButton as
    /// it was.
    /// </summary>
    public void SetActiveLevelButton(UnityEngine.UI.Button button)
    {
        // Flip back previous button to normal color.
        UnityEngine.UI.Button[] buttons = ScrollRect.gameObject.GetComponentsInChildren<UnityEngine.UI.Button>();
        foreach(UnityEngine.UI.Button b in buttons)
        {
            if (b.gameObject.tag == "CustomLevelButton")
            {
                b.gameObject.GetComponent<Image>().color = UnselectedButtonColor;
                b.gameObject.GetComponentInChildren<Text>().color = UnselectedTextColor;
            }
        }

        // Strobe button as needed.
        if (button != null)
        {
            ActiveButton = button;
            button.gameObject.GetComponent<Image>().color = SelectedButtonColor;
            button.gameObject.GetComponentInChildren<Text>().color = Color.white;
        }
    }

    /// <summary>
    /// The edit and delete buttons follow enable; the upload and unpublish buttons are touched only
    /// when a Steam2 instance exists and is enabled, and unpublish is shown only for names in
    /// PublishedList.
    /// </summary>
    public void SetEditButtonsVisibility(bool enable)
    {
        foreach (UnityEngine.UI.Button b in EditAndDeleteButtons)
            b.gameObject.SetActive(enable);

        if (Steam2.Instance && Steam2.Instance.enabled)
        {
            UploadButton.gameObject.SetActive(enable);
            if (PublishedList.Contains(strLoadLevelName))
                UnpublishButton.gameObject.SetActive(enable);
            else
                UnpublishButton.gameObject.SetActive(false);
        }
    }

    public void SetChildrenParents(bool toDefault)
    {
    }

    /// <summary>
    /// On a mobile device outside the editor, opens the system keyboard unless one is already
    /// visible, and Update picks up the result. Elsewhere, the scene's TextEntry is shown with
    /// ConfirmTextEntry and CancelTextEntry named as its callbacks. The three FindObjectOfType
    /// calls expect a TextEntry to exist.
    /// </summary>
    public void StartCapturingText()
    {
        if (XNAGame.IsMobile && !Application.isEditor && Application.isMobilePlatform)
        {
            if (!TouchScreenKeyboard.visible)
            {
                Keyboard = TouchScreenKeyboard.Open("Enter level name", TouchScreenKeyboardType.ASCIICapable, true, false, false, false, "Enter level name");
            }
        }
        else
        {
            FindObjectOfType<TextEntry>().SuspendWhenShown(this);
            FindObjectOfType<TextEntry>().ResolveWith(this, "ConfirmTextEntry", "CancelTextEntry");
            FindObjectOfType<TextEntry>().Show(String.Empty);
        }
    }

    /// <summary>
    /// Creates the level from whatever the TextEntry currently holds; NewLevel then strips and
    /// de-duplicates it.
    /// </summary>
    public void ConfirmTextEntry()
    {
        NewLevel(FindObjectOfType<TextEntry>().Text);
    }

    public void CancelTextEntry()
    {
    }

    #endregion

    #region Level Management Methods

    /// <summary>
    /// Estabilish a coroutine to refresh the level tiles (lets custom levels be detected mid-run).
    /// </summary>
    public void RefreshLevelList()
    {
        // The first call waits for the deferred build; later calls rebuild at once.
        if (!bInitSetupDone)
            StartCoroutine(delayRefreshLevelList());
        else
            refreshLevelList();
    }

    /// <summary>
    /// Create level list only after both panels are ensured to be destroyed and enabled.
    /// </summary>
    private IEnumerator delayRefreshLevelList()
    {
        // Waits through the end of two frames before building.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        refreshLevelList();
    }

    public void SetWorkshopButtonVisibility(GameObject template, bool visible)
    {
        // Toggles the grandchild reached by child 2 then child 1, so this depends on the
        // template's hierarchy order.
        template.transform.GetChild(2).GetChild(1).gameObject.SetActive(visible);
    }

    public void OpenWorkshopLink(Text levelNameText)
    {
        // Returns quietly when the label is missing or empty, or when Steam2 is absent or
        // disabled; otherwise it passes the full path of the level's XML in the levels folder.
        if (!levelNameText)
            return;

        if (String.IsNullOrEmpty(levelNameText.text))
            return;

        if (!Steam2.Instance || !Steam2.Instance.enabled)
            return;

        string path = Application.persistentDataPath + "/levels/" + levelNameText.text + ".xml";

        OpenWebpage.OpenWorkshopLevelIcon(path);
    }

    public void refreshLevelList()
    {
        // Setting this flag here makes ResetPos work from now on and makes later RefreshLevelList
        // calls rebuild immediately.
        bInitSetupDone = true;
        if (!Directory.Exists(Application.persistentDataPath + "/levels/"))
            Directory.CreateDirectory(Application.persistentDataPath + "/levels/");

        string[] temps = Directory.GetFiles(Application.persistentDataPath + "/levels/", "*.xml");
        List<string> tempList = new List<string>();

        // Each full path is reduced to a bare name by removing '.xml' and the folder prefix; the
        // names are then sorted with the default string comparer.
        for (int i = 0; i < temps.Length; i++)
        {
            temps[i] = temps[i].Replace(".xml", String.Empty);
            temps[i] = temps[i].Replace(Application.persistentDataPath + "/levels/", String.Empty);
            tempList.Add(temps[i]);
        }

        tempList.Sort();

        float levelsHeight = LevelEntryTemplate.rect.height;
        // ScrollChildren are lifted onto this object's rect while ScrollRect is resized, keeping
        // their world positions, so the resize does not drag them along; they are put back
        // afterwards.
        foreach (GameObject go in ScrollChildren)
        {
            var rt = go.GetComponent<RectTransform>();
            rt.SetParent(gameObject.GetComponent<RectTransform>(), true);
        }

        // Reserves one extra row beyond the entries, plus the offset area: with a 100-unit offset,
        // 80-unit rows and 3 levels, the panel is 100 + 80 * 4 = 420 tall.
        float panelHeight = OffsetRect.rect.height + (levelsHeight * (tempList.Count + 1));
        ScrollRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, panelHeight);
        ScrollRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, -OffsetRect.anchoredPosition.y, panelHeight);

        UnityEngine.UI.ScrollRect scrollrect = GetComponentInChildren<UnityEngine.UI.ScrollRect>();
        // Scrolling is switched off when the whole panel fits within the screen height.
        if (panelHeight <= Screen.height)
            scrollrect.enabled = false;
        else
            scrollrect.enabled = true;

        foreach (GameObject go in ScrollChildren)
        {
            var rt = go.GetComponent<RectTransform>();
            rt.SetParent(ScrollRect, true);
        }

        foreach (GameObject go in LevelEntries)
            Destroy(go);
        LevelEntries.Clear();

        // Edit buttons are hidden first and re-shown only if an entry matches the current
        // selection.
        SetEditButtonsVisibility(false);
        // The template is activated so clones start active, and it is deactivated again once all
        // clones exist.
        LevelEntryTemplate.gameObject.SetActive(true);
        for (int i = 0; i < tempList.Count; i++)
        {
            GameObject g = Instantiate(LevelEntryTemplate.gameObject) as GameObject;
            g.transform.SetParent(LevelEntryTemplate.transform.parent, false);
            // The name label is the first child of the template's third child, so this path must
            // match the template's layout.
            Text t = g.transform.GetChild(2).GetChild(0).GetComponent<Text>();

            t.text = tempList[i];
            if (t.text == strLoadLevelName)
            {
                SetActiveLevelButton(g.GetComponentInChildren<UnityEngine.UI.Button>());
                SetEditButtonsVisibility(true);
            }

            RectTransform rt = g.GetComponent<RectTransform>();
            // Each clone is offset down by i rows from the template's own anchored position, so
            // entry 0 sits where the template is.
            rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, rt.anchoredPosition.y - (levelsHeight * i));
            LevelEntries.Add(g);
        }
        LevelEntryTemplate.gameObject.SetActive(false);

        // Workshop icons are refreshed only when Steam2 is present and enabled.
        if (Steam2.Instance && Steam2.Instance.enabled)
            RefreshWorkshopIcons();

        DisableScrolling.Adjust();
        LayoutRebuilder.MarkLayoutForRebuild(ScrollRect);
    }

    public void RefreshWorkshopIcons()
    {
    }

    public void DeleteLevel()
    {
        // Deletes the selected level's XML and, if present, its PNG, then refreshes; any exception
        // is swallowed, and a throw skips the refresh.
        try
        {
            File.Delete(Application.persistentDataPath + "/levels/" + strLoadLevelName + ".xml");
            if (PublishedList.Contains(strLoadLevelName))
                if (Steam2.Instance && Steam2.Instance.enabled)
                {
                }
            if (File.Exists(Application.persistentDataPath + "/levels/" + strLoadLevelName + ".png"))
                File.Delete(Application.persistentDataPath + "/levels/" + strLoadLevelName + ".png");
            RefreshLevelList();
        }
        catch { }
    }

    #endregion

    #region XML Saving and Loading

    /// <summary>
    /// Removes troublesome characters from new level names.
    /// </summary>
    private string Strip(string str)
    {
        // Walks from the end so that removing a character does not shift the indices still to be
        // checked; every character outside allowedChars is removed, so an all-invalid name becomes
        // empty.
        for (int i = str.Length -1; i >= 0; i--)
        {
            if (!allowedChars.Contains(str[i].ToString()))
                str = str.Remove(i, 1);
        }

        return str;
    }

    /// <summary>
    /// Check for XML levels that have the same name (overwrite protection).
    /// </summary>
    private string CheckForExistingFilename(string str)
    {
        // Only a name whose file already exists is changed. The counter starts at 2, skips ahead
        // by the number of files matching 'name (*.xml', then steps up until the name is free:
        // with Foo.xml and 'Foo (2).xml' present, one match makes i 3 and the result is 'Foo (3)'.
        if (File.Exists(Application.persistentDataPath + "/levels/" + str + ".xml"))
        {
            int i = 2;
            string[] t = Directory.GetFiles(Application.persistentDataPath + "/levels/", str + " (*.xml");

            if (t != null && t.Length > 0)
                i += t.Length;
            while (File.Exists(Application.persistentDataPath + "/levels/" + str + " (" + i + ").xml"))
                i++;
            str += " (" + i + ")";
        }
        return str;
    }

    #endregion
}

/// <summary>
/// Level browser that lists both own and subscribed workshop levels; selecting an entry loads it
/// into play through LevelLoader.
/// </summary>
public class CustomLevels : MonoBehaviour
{
    #region Esoteric Variables

    public static CustomLevels Instance;
    public RectTransform Template;
    public RectTransform[] ScrollChildren;
    public RectTransform OffsetRect;

    public RectTransform ScrollPanel;
    public RectTransform LevelsPanel;
    /// <summary>
    /// This object's own rect, used as a temporary parent for ScrollChildren while ScrollPanel is
    /// resized.
    /// </summary>
    private RectTransform rectParent;

    private List<GameObject> LevelEntries = new List<GameObject>();
    /// <summary>
    /// Set by SetDeleteLevelName and cleared after DeleteWorkshopLevel.
    /// </summary>
    private string strDeleteLevelName;
    /// <summary>
    /// Handle of the running list rebuild, so Refresh can stop it before starting another.
    /// </summary>
    private Coroutine refreshRoutine;

    #endregion

    #region Mono and Custom Methods

    private void Awake()
    {
        // Awake fills Instance and rectParent before Start triggers the first Refresh.
        Instance = this;
        rectParent = GetComponent<RectTransform>();
    }

    private void Start()
    {
        Refresh();
    }

    private void Update()
    {
    }

    public void ResetPos()
    {
        // Scrolls the content back to the top, then rebuilds the list.
        ScrollPanel.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, ScrollPanel.rect.height);
        Refresh();
    }

    #endregion

    #region Level Manipulation

    public void LoadLevel(RectTransform template)
    {
        // Reads the entry's name label at child 1 and treats the entry as a workshop level when
        // child 3 is active, which refresh turns on for subscribed files.
        string levelName = template.GetChild(1).GetComponent<Text>().text;
        LevelLoader.SetLoadingScreenText(levelName, true);
        bool isWorkshop = template.GetChild(3).gameObject.activeInHierarchy;
        StartCoroutine(loadLevel(levelName, isWorkshop));
    }

    public void SetDeleteLevelName(Text text)
    {
        strDeleteLevelName = text.text;
    }

    #endregion

    #region Steam Methods

    /// <summary>
    /// This deletes the workshop entry, only from disk.
    /// </summary>
    public void DeleteWorkshopLevel()
    {
        // Files are removed by name from the subscribed folder, the XML and the .pid each only if
        // present, and then the list is rebuilt.
        if (File.Exists(Application.persistentDataPath + "/subscribed/" + strDeleteLevelName + ".xml"))
            File.Delete(Application.persistentDataPath + "/subscribed/" + strDeleteLevelName + ".xml");
        if (File.Exists(Application.persistentDataPath + "/subscribed/" + strDeleteLevelName + ".pid"))
            File.Delete(Application.persistentDataPath + "/subscribed/" + strDeleteLevelName + ".pid");
        print("Deleted " + strDeleteLevelName);
        strDeleteLevelName = String.Empty;
        Refresh();
    }

    #endregion

    #region XML Level Management Methods (Loading & Editing)

    private IEnumerator loadLevel(string levelName, bool isWorkshop)
    {
        // Waits first for a camera transition to begin and then for it to end; if none begins, the
        // coroutine keeps waiting.
        while (!CamTransition.IsTransitioning)
            yield return null;
        while (CamTransition.IsTransitioning)
            yield return null;

        // Open the file to read from.
        FileStream stream = null;
        Level level = null;

        // The workshop flag picks the subscribed folder; otherwise the levels folder is used.
        string subpath = isWorkshop ? "/subscribed/" : "/levels/";
        string fullpath = Application.persistentDataPath + subpath + levelName + ".xml";
        print("Attempting to load custom level: " + fullpath);
        try
        {
            stream = File.OpenRead(fullpath);

            XmlReaderSettings settings = new XmlReaderSettings();
            // A null XmlResolver keeps the reader from resolving external resources referenced by
            // the file.
            settings.XmlResolver = null;
            XmlSerializer serializer = new XmlSerializer(typeof(Level));
            // A missing file or bad XML throws here and leaves level null, so FailToLoad is reached.
            level = serializer.Deserialize(XmlReader.Create(stream, settings)) as Level;
        }
        catch (Exception e)
        {
            print("Failed to load custom level: " + e.Message);
            level = null;
        }
        finally
        {
            // The stream is closed whether or not deserialisation succeeded.
            if (stream != null)
                stream.Close();
        }

        print("Wait, what?");

        // A null result, from an exception or from content that is not a Level, goes to
        // FailToLoad; otherwise the level is flagged as editor-made, workshop levels included, and
        // handed to LevelLoader.
        if (level == null)
            LevelLoader.FailToLoad(levelName);
        else
        {
            level.IsFromLevelEditor = true;
            LevelLoader.LoadLevel(level);
        }
    }

    #endregion

    #region Level Manipulation

    public void Refresh()
    {
        // Stopping the running rebuild first keeps two rebuilds from interleaving on the same
        // panel.
        if (refreshRoutine != null)
            StopCoroutine(refreshRoutine);
        refreshRoutine = StartCoroutine(refresh());
    }

    private IEnumerator refresh()
    {
        // The template stays active while clones are made, so each clone starts active.
        Template.gameObject.SetActive(true);

        if (!Directory.Exists(Application.persistentDataPath + "/levels/"))
            Directory.CreateDirectory(Application.persistentDataPath + "/levels/");
        string[] temps = Directory.GetFiles(Application.persistentDataPath + "/levels/", "*.xml");
        List<string> tempList = new List<string>();
        for (int i = 0; i < temps.Length; i++)
        {
            temps[i] = temps[i].Replace(".xml", String.Empty);
            temps[i] = temps[i].Replace(Application.persistentDataPath + "/levels/", String.Empty);
            // A trailing '0' marks own levels and '1' subscribed ones, so one sorted list holds
            // both and the origin is read back from the last character: 'Castle' in both folders
            // gives 'Castle0' then 'Castle1'.
            tempList.Add(temps[i] + "0");
        }
        if (!Directory.Exists(Application.persistentDataPath + "/subscribed/"))
            Directory.CreateDirectory(Application.persistentDataPath + "/subscribed/");
        temps = Directory.GetFiles(Application.persistentDataPath + "/subscribed/", "*.xml");
        for (int i = 0; i < temps.Length; i++)
        {
            temps[i] = temps[i].Replace(".xml", String.Empty);
            temps[i] = temps[i].Replace(Application.persistentDataPath + "/subscribed/", String.Empty);
            tempList.Add(temps[i] + "1");
        }
        tempList.Sort();

        // Old entries are destroyed before the wait, so the panel holds no entries while the
        // canvas loads.
        foreach (GameObject go in LevelEntries)
            Destroy(go);

        // This coroutine may be run before the panel has finished loading.  We pause until it's ready.
        Canvas c = GetComponentInParent<Canvas>();
        while (!c.enabled || Template.rect.height <= 0)
            yield return null;

        // Waits one more frame after the canvas is ready before measuring.
        yield return null;
            
        // Total height of all rows: 5 levels with a 60-unit template give 300.
        float levelsHeight = Template.rect.height * tempList.Count;

        // ScrollChildren are moved to rectParent while ScrollPanel is resized, keeping their world
        // positions, and are moved back afterwards.
        foreach (RectTransform rt in ScrollChildren)
            rt.SetParent(rectParent, true);

        ScrollPanel.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, OffsetRect.rect.height + levelsHeight);

        foreach (RectTransform rt in ScrollChildren)
            rt.SetParent(ScrollPanel, true);

        // The levels panel starts just below the offset area and is exactly as tall as the rows.
        LevelsPanel.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, OffsetRect.rect.height, levelsHeight);

        foreach (string str in tempList)
        {
            GameObject go = Instantiate(Template.gameObject) as GameObject;
            Text t = go.GetComponentInChildren<Text>();
            UnityEngine.UI.Button b = go.GetComponent<UnityEngine.UI.Button>();

            try
            {
                // The label drops the origin marker character, and the button is made
                // interactable.
                t.text = str.Substring(0, str.Length - 1);
                b.interactable = true;
            }
            catch { }
            // Subscribed entries show children 3 and 4; child 3 being active is what LoadLevel
            // reads as the workshop flag.
            if (str[str.Length-1].ToString() == "1")
            {
                go.transform.GetChild(3).gameObject.SetActive(true);
                go.transform.GetChild(4).gameObject.SetActive(true);
            }

            // SetParent keeps the world position here, so the local scale is reset to one
            // afterwards.
            go.GetComponent<RectTransform>().SetParent(LevelsPanel);
            go.transform.localScale = Vector3.one;
            LevelEntries.Add(go);
        }
        // Only deactivate template if you have levels.
        if (tempList.Count > 0)
        {
            // With no levels, the template stays visible and TickCount is left as it was.
            Template.gameObject.SetActive(false);
            GetComponent<DisableScrolling>().TickCount = tempList.Count;
        }
    }

    /// <summary>
    /// Same checks as CreateLevels.OpenWorkshopLink, but the path points into the subscribed
    /// folder.
    /// </summary>
    public void OpenWorkshopLink(Text levelNameText)
    {
        if (!levelNameText)
            return;

        if (String.IsNullOrEmpty(levelNameText.text))
            return;

        if (!Steam2.Instance || !Steam2.Instance.enabled)
            return;

        string path = Application.persistentDataPath + "/subscribed/" + levelNameText.text + ".xml";

        OpenWebpage.OpenWorkshopLevelIcon(path);
    }

    /// <summary>
    /// Starts a coroutine that calls Refresh once and ends, so the rebuild is started from inside a
    /// coroutine on this object.
    /// </summary>
    public void RecursiveRefresh()
    {
        StartCoroutine(recursiveRefresh());
    }

    private IEnumerator recursiveRefresh()
    {
        Refresh();
        yield break;
    }

    #endregion
}

#endregion
