/*
 * Provides a modal text prompt on its own canvas. Show fills and focuses the input field, turns
 * off raycasting on every other enabled canvas, and disables the registered behaviours. Enter,
 * Escape or a direct call to Complete restores them and hides the canvas. A caller registers a
 * target with ResolveWith beforehand, gets a SendMessage call to its confirm or cancel method, and
 * reads the entered string from Text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TextEntry : MonoBehaviour
{
  public static TextEntry Instance;

  /// <summary>
  /// Holds the canvases whose raycasters Show disabled, so Complete re-enables exactly those.
  /// </summary>
  List<Canvas> OtherCanvases = new List<Canvas>();
  /// <summary>
  /// Holds behaviours added through SuspendWhenShown. Complete empties the list, so they must be
  /// registered again before each Show.
  /// </summary>
  List<MonoBehaviour> OtherBehaviors = new List<MonoBehaviour>();



  internal string Text;

  Canvas myCanvas;
  InputField myInput;

  MonoBehaviour rtsObject;
  string rtsMethodName;
  string rtsCancelName;


	void Start ()
  {
    Instance = this;
    myCanvas = GetComponent<Canvas>();
    myInput = GetComponentInChildren<InputField>();
  }


	void Update ()
  {
    if( !myCanvas.enabled )
      return;

    if( Input.GetKeyDown( KeyCode.KeypadEnter ) || Input.GetKeyDown( KeyCode.Return ) )
      Complete( false );

    if( Input.GetKeyDown( KeyCode.Escape ) )
      Complete( true );
	}


  public void SuspendWhenShown( MonoBehaviour mb )
  {
    OtherBehaviors.Add( mb );
  }

  
  public void Show( string text )
  {
    myInput.text = text;
    myInput.transform.GetChild( 1 ).GetComponent<Text>().text = text;

    //Undo selects all weirdness
    myInput.MoveTextEnd( shift:true );

    myInput.ActivateInputField();

    OtherCanvases.Clear();
    Canvas[] canvases = FindObjectsOfType<Canvas>();
    foreach( Canvas can in canvases )
    {
      if( can.enabled && can != myCanvas )
      {
        OtherCanvases.Add( can );
        // Each enabled canvas other than this one must carry a GraphicRaycaster.
        can.GetComponent<GraphicRaycaster>().enabled = false;
      }
    }

    myCanvas.enabled = true;

    foreach( var mb in OtherBehaviors )
      mb.enabled = false;

    EventSystem.current.SetSelectedGameObject( myInput.gameObject );
  }


  public void Complete( bool isCanceled )
  {
    if( !isCanceled ) 
      Text = myInput.text;

    foreach( Canvas can in OtherCanvases  )
      can.GetComponent<GraphicRaycaster>().enabled = true;

    foreach( var mb in OtherBehaviors )
      mb.enabled = true;

    OtherBehaviors.Clear();

    if( rtsObject ) 
    {
      if( !isCanceled && !string.IsNullOrEmpty( rtsMethodName ) )
        rtsObject.SendMessage( rtsMethodName );
      else if( isCanceled && !string.IsNullOrEmpty( rtsCancelName ) )
        rtsObject.SendMessage( rtsCancelName );

      rtsObject = null;
      rtsMethodName = string.Empty;
      rtsCancelName = string.Empty;
    }

    myCanvas.enabled = false;
  }

  
  //Will auto clear when message is sent
  public void ResolveWith( MonoBehaviour mb, string methodName, string cancelMethodName )
  {
    rtsObject = mb;
    rtsMethodName = methodName;
    rtsCancelName = cancelMethodName;
  }
}
