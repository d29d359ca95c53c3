/*
 * Opens a PNG-filtered file dialog that starts in the application data folder, then polls every
 * frame until the dialog is done and reads the chosen path. A null or empty path counts as a
 * cancel and is logged before the coroutine ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UploadCustomCritter : MonoBehaviour 
{ 
  public UploadCustomCritter() 
  {}

	// Use this for initialization
	void Start() 
  {} 

	
  // Update is called once per frame
  void Update()
  {} 


  public void Init()
  {
    string[] filter = new string[] { "*.png" };
    OpenSaveFileBox box = OpenSaveFileBox.CreateOpenSaveFileBox( OpenSaveFileBox.OpenSaveType.Open, GetComponentInParent<Canvas>(), "Choose a 512x1024 PNG file...", Application.dataPath, filter );

    StartCoroutine( init( box ) );
  }


  public IEnumerator init( OpenSaveFileBox box )
  {
    while( !box.IsDone )
      yield return null;

    string path = box.Resolve( true );
    print( path );

    if( string.IsNullOrEmpty( path ) )
    {
      print( "Cancelled out of sharing custom Critter art." );
      yield break;
    }

    string[] tags = new string[] { "Critters" };
  }
}
