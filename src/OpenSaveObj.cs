/*
 * Handles clicks on one row of the file dialog. A single click moves that column's highlight to
 * the row and fills or clears the file name. A second click within DoubleClickTime opens a folder
 * or drive through Refresh, or finishes the dialog with ActionDone on a file. In Start, each row
 * finds its dialog and caches its own label.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;

public class OpenSaveObj : MonoBehaviour, IPointerClickHandler
{
    internal OpenSaveFileBox Parent;

    /// <summary>
    /// Starts far in the past, so the first click is never taken as a double-click.
    /// </summary>
    float LastClickTime = -999;

    public FileObjType ObjType;

    /// <summary>
    /// The column the row lives in: 0 for drives, 1 for folders and files. It indexes both
    /// SelectedObjs and Inputs.
    /// </summary>
    public int Tree;

    public string Root;

    public enum FileObjType
    {
        File,
        Directory
    }

    // Use this for initialization
    void Start()
    {
        Parent = GetComponentInParent<OpenSaveFileBox>();

        // Root is the label text: a drive name in column 0, or an entry name relative to Path in
        // column 1.
        Root = GetComponentInChildren<Text>().text;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnPointerClick(PointerEventData data) {
        if( Parent.SelectedObjs[Tree] ) {
            Parent.SelectedObjs[Tree].transform.GetChild(0).GetComponent<Image>().enabled = false;
        }

        Parent.SelectedObjs[Tree] = this;

        transform.GetChild(0).GetComponent<Image>().enabled = true;

        if( Tree > 0 && ObjType == FileObjType.File ) {
            Parent.Inputs[Tree].text = GetComponentInChildren<Text>().text;
        } else if( Tree > 0 && ObjType == FileObjType.Directory ) {
            Parent.Inputs[Tree].text = string.Empty;
        }

        // Time since this row's previous click. E.g. clicks at 5.00s and 5.20s give 0.20, which is
        // under the default 0.33, so the second click counts as a double-click.
        float time = Time.time - LastClickTime;
        LastClickTime = Time.time;

        if( time > Parent.DoubleClickTime ) {
            return;
        }

        // try to traverse directory
        // if the new directory doesn't exist, it'll fail "relatively gracefully"
        if( ObjType == FileObjType.Directory ) {
            // Advancing then trimming makes Refresh append the new folder as the newest history
            // entry.
            Parent.iCurrentNav++;
            Parent.TrimNavList();
            if( Tree == 0 ) {
                try {
                    Parent.Refresh(Root);
                } catch {
                    // Refresh rethrows when the drive cannot be listed, after restoring its own
                    // state, so the message box is shown here instead.
                    Parent.MessageBoxText.text = "Drive " + Root + " is currently unavailable.";

                    Parent.MessageBoxText.transform.parent.gameObject.SetActive(true);
                }
            } else if( Tree == 1 ) {
                // silly work around for root vs every other dir
                if( !Parent.Path.EndsWith("/") && !Parent.Path.EndsWith("\\") ) {
                    // E.g. Path C:\Games with Root Levels gives C:\Games/Levels, while the root
                    // Path C:\ gives C:\Levels.
                    Parent.Refresh(Parent.Path + "/" + Root);
                } else if( Tree == 1 ) {
                    Parent.Refresh(Parent.Path + Root);
                }
            }
        } else if( ObjType == FileObjType.File ) {
            // finish it up on a double click
            Parent.ActionDone();
        }
    }
}
