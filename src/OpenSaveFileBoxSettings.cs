/*
 * Runs in the editor as well as in play mode. It copies the dialog's FontSize onto every child
 * Text whenever FontSize differs from the size last applied, then records the new size in
 * oldFontSize.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;

[RequireComponent(typeof(OpenSaveFileBox))]
[ExecuteInEditMode]
public class OpenSaveFileBoxSettings : MonoBehaviour
{
    OpenSaveFileBox Filebox;
	// Use this for initialization
	void Start()
    {

    }

    void Update()
    {
        if (!Filebox)
            Filebox = GetComponent<OpenSaveFileBox>();

        if (Filebox.FontSize != Filebox.oldFontSize)
        {
            Text[] texts = gameObject.GetComponentsInChildren<Text>();
            foreach (Text text in texts)
            {
                text.fontSize = Filebox.FontSize;
            }
        }

        Filebox.oldFontSize = Filebox.FontSize;
    }
}
