/*
 * Keeps the level editor component in step with its canvas. It re-enables the editor, its toolbar
 * and its container when the canvas is shown and no level container exists, and it disables the
 * editor when the canvas is hidden.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RestartLevelEditor : MonoBehaviour
{
    public Canvas EditorCanvas;

    LevelEditor2 Editor;


  void Start()
  {
    Editor = EditorCanvas.GetComponent<LevelEditor2>();
  }


  void Update()
  {
    if( EditorCanvas.enabled && !Editor.enabled && !LevelLoader.Instance.LevelContainer )
    {
      Editor.enabled = true;
      Editor.ToolbarPanel.gameObject.SetActive( true );
      Editor.Container.SetActive( true );
    }

    if( !EditorCanvas.enabled && Editor.enabled )
      Editor.enabled = false;
  }
}
