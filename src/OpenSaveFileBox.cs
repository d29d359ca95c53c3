/*
 * Runs an in-game file dialog for opening or saving. A factory places the prefab on a canvas,
 * Start labels the action button and lists the start folder, and Refresh rebuilds two columns by
 * cloning FileTemplate: the logical drives, and the folders and files of the current path. Each
 * row's OpenSaveObj calls back into Refresh, TrimNavList and ActionDone, while NavigationList and
 * iCurrentNav keep a back and forward history. Update keeps the buttons and the name field in step
 * with that state every frame. A caller polls IsDone, then calls Resolve once to read the chosen
 * path, which also destroys the dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;

public class OpenSaveFileBox : MonoBehaviour
{
    /// <summary>
    /// Set by ActionDone or ActionCancel when the dialog closes; the caller polls it before calling
    /// Resolve.
    /// </summary>
    internal bool IsDone;

    public OpenSaveFileBox.OpenSaveType CurrentAction;
    public Text DialogPromptText;

    public Sprite FileSprite;
    public Sprite DirSprite;
    /// <summary>
    /// Font size last applied by OpenSaveFileBoxSettings. It starts at 0, so the first settings
    /// Update always pushes FontSize to the texts.
    /// </summary>
    internal int oldFontSize;

    public enum OpenSaveType
    {
        Open,
        Save
    }

    public GameObject FileTemplate;

    public RectTransform DirectoryRect;
    public ScrollRect DirectoryScrollRect;
    public VerticalLayoutGroup DirectoryVertLayout;

    public RectTransform FilesRect;
    public ScrollRect FilesScrollRect;
    public VerticalLayoutGroup FilesVertLayout;

    /// <summary>
    /// Index 0 shows the current folder and index 1 holds the file name. OpenSaveObj writes to
    /// Inputs[Tree], so a row's column number picks the field.
    /// </summary>
    public InputField[] Inputs;
    public UnityEngine.UI.Button ActionButton;
    public UnityEngine.UI.Button BackButton;
    public UnityEngine.UI.Button ForwardButton;
    public UnityEngine.UI.Button UpButton;

    public Text MessageBoxText;

    /// <summary>
    /// Full path handed back by Resolve; it stays empty when the dialog is cancelled.
    /// </summary>
    internal string ReturnPath = String.Empty;
    public string Path = String.Empty;

    /// <summary>
    /// Search patterns passed one by one to Directory.GetFiles; the matches of each pattern are
    /// appended in pattern order.
    /// </summary>
    public string[] Extensions = { "*.*" };

    public int FontSize = 12;

    public float DoubleClickTime = 0.33f;

    /// <summary>
    /// Current selection per column, indexed by OpenSaveObj.Tree (0 for drives, 1 for folders and
    /// files), so each column keeps its own highlight.
    /// </summary>
    internal OpenSaveObj[] SelectedObjs = new OpenSaveObj[16];

    /// <summary>
    /// Index in NavigationList of the folder being shown. When a caller moves it to
    /// NavigationList.Count before calling Refresh, Refresh appends the new path at that index.
    /// </summary>
    internal int iCurrentNav;

    private List<string> NavigationList = new List<string>();

    /// <summary>
    /// Parent folder of Path, recomputed each Update and used by DirUp.
    /// </summary>
    private DirectoryInfo dirUp;

    /// <summary>
    /// The fields are set right after Instantiate, so they are in place before Start runs and
    /// builds the first listing from startPath with the right button label. The prefab is parented
    /// keeping its world position, then its scale is reset and it is placed on its anchors.
    /// </summary>
    public static OpenSaveFileBox CreateOpenSaveFileBox(OpenSaveFileBox.OpenSaveType type, Canvas canvas, string prompt, string startPath, string[] extensions) {
        GameObject obj = (GameObject)Instantiate(LevelPrefabs.Instance.OpenSaveFileBox);
        obj.transform.SetParent(canvas.transform, true);
        obj.transform.localScale = Vector3.one;
        RectTransform rect = (RectTransform)obj.transform;
        rect.anchoredPosition = Vector2.zero;
        OpenSaveFileBox box = obj.GetComponent<OpenSaveFileBox>();

        box.CurrentAction = type;
        box.Extensions = extensions;
        box.Path = startPath;

        box.DialogPromptText.text = prompt;

        return box;

    }

    private void Awake() {
        ReturnPath = String.Empty;
    }

    // Use this for initialization
    void Start()
    {
        ActionButton.GetComponentInChildren<Text>().text = CurrentAction == OpenSaveType.Open ? "Open" : "Save";
        // Lists the Path set by the factory; an empty start path falls back to
        // Application.dataPath inside Refresh.
        Refresh(Path);
    }

    /// <summary>
    /// Rebuilds both columns for path and makes it the current Path. On a listing failure, the
    /// history entry this call added is taken back out and iCurrentNav steps back one, so the
    /// history again matches the Path that stays current.
    /// </summary>
    public void Refresh(string path)
    {
        if( string.IsNullOrEmpty(path) ) {
            path = Application.dataPath;
        }

        // The template is switched on while cloning so every clone starts active, and switched off
        // again at the end, or on failure, so the template row itself stays hidden.
        FileTemplate.SetActive(true);

        // Shown with backslashes, e.g. C:/Game/Data becomes C:\Game\Data.
        Inputs[0].text = path.Replace("/", "\\");
        Inputs[1].text = string.Empty;

        // True only when a caller has advanced iCurrentNav to the end of the history (DirUp, a
        // double-click, or the first Refresh on an empty list). Back and forward moves land on an
        // existing index and add nothing. E.g. with history [A] and iCurrentNav 1, B is appended
        // at index 1.
        bool addedNav = iCurrentNav == NavigationList.Count;
        if( addedNav ) {
            NavigationList.Add(path);
        }

        #region Drives
        string[] drives = System.IO.Directory.GetLogicalDrives();

        // The column is one template row high per drive. If that fits inside the viewport,
        // scrolling is switched off and the list is stretched to the viewport width.
        float height = ((RectTransform)FileTemplate.transform).rect.height * drives.Length;

        ((RectTransform)DirectoryVertLayout.transform).SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, height);

        if( height < ((RectTransform)DirectoryVertLayout.transform.parent).rect.height ) {
            DirectoryScrollRect.enabled = false;
            DirectoryScrollRect.verticalScrollbar.gameObject.SetActive(false);
            ((RectTransform)DirectoryVertLayout.transform).SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, ((RectTransform)DirectoryVertLayout.transform.parent).rect.width);
        }

        // Destroy only takes effect at the end of the frame, so childCount does not shrink during
        // the loop and every old row is removed.
        for( int i = 0; i < DirectoryVertLayout.transform.childCount; i++ ) {
            Destroy(DirectoryVertLayout.transform.GetChild(i).gameObject);
        }

        foreach( string drive in drives ) {
            GameObject snap = (GameObject)Instantiate(FileTemplate);
            snap.GetComponentInChildren<UnityEngine.UI.Text>().text = drive;
            snap.transform.SetParent(DirectoryVertLayout.transform);
            snap.transform.localScale = Vector3.one;
            snap.transform.GetChild(1).GetComponent<Image>().sprite = DirSprite;
            snap.transform.GetChild(0).GetComponent<Image>().enabled = false;
            // Drive rows are typed as directories, so a double-click navigates into them.
            snap.GetComponent<OpenSaveObj>().ObjType = OpenSaveObj.FileObjType.Directory;
        }
        #endregion

        // If the folder can't be read, the dialog stays on the folder it was showing and the error
        // goes on to the caller; OpenSaveObj reports an unavailable drive from it.
        string[] dirs;
        string[] files;

        System.Collections.ArrayList takefiles = new System.Collections.ArrayList();

        try {
            dirs = System.IO.Directory.GetDirectories(path);

            foreach( string ext in Extensions ) {
                takefiles.AddRange(System.IO.Directory.GetFiles(path, ext));
            }
        } catch {
            if( addedNav ) {
                NavigationList.RemoveAt(NavigationList.Count - 1);
                if( iCurrentNav > 0 ) {
                    iCurrentNav--;
                }
            }
            Inputs[0].text = (Path ?? string.Empty).Replace("/", "\\");
            FileTemplate.SetActive(false);
            throw;
        }

        // Path changes only after both the folder and the file listings have succeeded.
        Path = path;

        files = (string[])takefiles.ToArray(typeof(string));

        // Folders and files share one column, with folders first.
        height = ((RectTransform)FileTemplate.transform).rect.height * (dirs.Length + files.Length);

        ((RectTransform)FilesVertLayout.transform).SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, height);

        // Unlike the drive column, this column switches scrolling back on when its content grows
        // past the viewport.
        if( height < ((RectTransform)FilesVertLayout.transform.parent).rect.height ) {
            FilesScrollRect.enabled = false;
            FilesScrollRect.verticalScrollbar.gameObject.SetActive(false);
            ((RectTransform)FilesVertLayout.transform).SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, ((RectTransform)FilesVertLayout.transform.parent).rect.width);
        } else {
            FilesScrollRect.enabled = true;
            FilesScrollRect.verticalScrollbar.gameObject.SetActive(true);
        }

        for( int i = 0; i < FilesVertLayout.transform.childCount; i++ ) {
            Destroy(FilesVertLayout.transform.GetChild(i).gameObject);
        }

        foreach( string dir in dirs ) {
            GameObject snap = (GameObject)Instantiate(FileTemplate);
            Text text = snap.GetComponentInChildren<Text>();
            // The row label is the entry name relative to Path. With Path C:\Games, the entry
            // C:\Games\Levels loses the prefix to become \Levels, then loses every backslash to
            // become Levels.
            text.text = dir.Replace(Path, string.Empty);
            text.text = text.text.Replace("\\", string.Empty);

            snap.transform.SetParent(FilesVertLayout.transform);
            snap.transform.localScale = Vector3.one;
            snap.transform.GetChild(1).GetComponent<Image>().sprite = DirSprite;
            snap.transform.GetChild(0).GetComponent<Image>().enabled = false;

            snap.GetComponent<OpenSaveObj>().ObjType = OpenSaveObj.FileObjType.Directory;
            // Tree 1 makes OpenSaveObj join the label onto Path and fill the file name field.
            snap.GetComponent<OpenSaveObj>().Tree = 1;
        }

        foreach( string file in files ) {
            GameObject snap = (GameObject)Instantiate(FileTemplate);
            Text text = snap.GetComponentInChildren<Text>();
            text.text = file.Replace(Path, string.Empty);
            text.text = text.text.Replace("\\", string.Empty);

            snap.transform.SetParent(FilesVertLayout.transform);
            snap.transform.localScale = Vector3.one;
            snap.transform.GetChild(1).GetComponent<Image>().sprite = FileSprite;
            snap.transform.GetChild(0).GetComponent<Image>().enabled = false;

            snap.GetComponent<OpenSaveObj>().ObjType = OpenSaveObj.FileObjType.File;
            snap.GetComponent<OpenSaveObj>().Tree = 1;
        }

        FileTemplate.SetActive(false);
    }

    void Update()
    {
        // The action needs a file name. In Open mode the name can only come from clicking a file
        // row, because the field itself is locked below.
        if( string.IsNullOrEmpty(Inputs[1].text) ) {
            ActionButton.interactable = false;
        } else {
            ActionButton.interactable = true;
        }

        if( CurrentAction == OpenSaveType.Save ) {
            Inputs[1].interactable = true;
        } else {
            Inputs[1].interactable = false;
        }

        if( !string.IsNullOrEmpty(Path) ) {
            // GetParent returns null at a drive root such as C:\, which disables the Up button.
            dirUp = System.IO.Directory.GetParent(Path);
            if( dirUp == null ) {
                UpButton.interactable = false;
            } else {
                UpButton.interactable = true;
            }

        }

        // Mouse buttons 3 and 4 are the extra side buttons, used for back and forward.
        if( Input.GetMouseButtonDown(3) ) {
            //back
            ChangeDir(-1);
        } else if( Input.GetMouseButtonDown(4) ) {
            //forward
            ChangeDir(1);
        }
    }

    /// <summary>
    /// Cancel leaves ReturnPath empty, which is how a caller tells it apart from a chosen file.
    /// </summary>
    public void ActionCancel() {
        ReturnPath = String.Empty;
        IsDone = true;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Joins the folder and the name field with one backslash. C:\Games plus a.lvl gives
    /// C:\Games\a.lvl, and C:\ plus a.lvl gives C:\a.lvl.
    /// </summary>
    public void ActionDone() {
        ReturnPath = Path;

        if( !Path.EndsWith("\\") ) {
            ReturnPath += "\\";
        }

        ReturnPath += Inputs[1].text;

        if( CurrentAction == OpenSaveType.Save && File.Exists(ReturnPath) ) {
        }


        // The dialog is only hidden here; Resolve destroys it.
        IsDone = true;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Call once, after IsDone is set. Destroy is deferred to the end of the frame, so ReturnPath
    /// can still be returned. With replaceBackslash, C:\Games\a.lvl becomes C:/Games/a.lvl.
    /// </summary>
    public string Resolve(bool replaceBackslash) {

        Destroy(gameObject); //only destroyed once client has pulled info

        if( replaceBackslash ) {
            return ReturnPath.Replace("\\", "/");
        } else {
            return ReturnPath;
        }
    }

    /// <summary>
    /// Uses the dirUp computed in the last Update. Stepping iCurrentNav forward and trimming from
    /// there leaves it equal to the history length, so Refresh appends the parent as a new entry
    /// and any forward history is gone.
    /// </summary>
    public void DirUp() {
        iCurrentNav++;
        TrimNavList();
        Refresh(dirUp.FullName);
    }

    /// <summary>
    /// i is -1 for back and 1 for forward. With history [A,B,C] at index 2, forward does nothing,
    /// and back shows B without adding an entry, because index 1 is below the count.
    /// </summary>
    public void ChangeDir(int i) {
        if( i == -1 && iCurrentNav <= 0 ) {
            return;
        }

        if( i == 1 && iCurrentNav >= NavigationList.Count-1) {
            return;
        }

        iCurrentNav += i;

        Refresh(NavigationList[iCurrentNav]);
    }

    /// <summary>
    /// Removes the entry at iCurrentNav and everything after it, so [A,B,C] with iCurrentNav 1
    /// becomes [A]. It does nothing when the index is already at or past the end.
    /// </summary>
    public void TrimNavList() {
        if( iCurrentNav < NavigationList.Count ) {
            for( int i = NavigationList.Count -1; i >= iCurrentNav; i-- ) {
                NavigationList.RemoveAt(i);
            }
        }
    }

}
