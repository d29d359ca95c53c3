/*
 * Zooms the world map toward a clicked button by moving and scaling a set of images together over
 * ZoomTime seconds. The 0-to-1 progress passes through Helper.Damp before each lerp.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WorldMapZoom : MonoBehaviour 
{
  public Image[] ImagesToMove;
  public float ZoomTime = 2.0f;
  public float ZoomAmount = 1.2f;
  public float SwingAmount = 64.0f;

  
	// Use this for initialization
	void Start () 
  {}


  // Update is called once per frame
  void Update () 
  {}


  public void ZoomAt( UnityEngine.UI.Button button )
  {
    // The target is the button's pivot scaled by the x and y values of its rect, added to the
    // negated anchored position, so the map moves opposite to the button.
    Vector3 offset = button.GetComponent<RectTransform>().pivot;
    offset.x *= button.GetComponent<RectTransform>().rect.x;
    offset.y *= button.GetComponent<RectTransform>().rect.y;

    StartCoroutine( zoomAt( -button.GetComponent<RectTransform>().anchoredPosition + (Vector2)offset ) );
  }


  IEnumerator zoomAt( Vector2 offset )
  {
    Vector2 vecStart = ImagesToMove[ 0 ].rectTransform.anchoredPosition;
    Vector2 vecUp = Quaternion.Euler( 0.0f, 0.0f, 90.0f ) * Vector3.Normalize( offset - vecStart );

    float t = 0.0f;

    do
    {
      t += Time.deltaTime;
      // Clamping t to ZoomTime makes the last frame use full progress and lets the exact
      // comparison below end the loop.
      if( t >= ZoomTime )
        t = ZoomTime;
        

      foreach( Image img in ImagesToMove )
      {
        img.rectTransform.anchoredPosition = Vector2.Lerp( vecStart, offset, Helper.Damp( t / ZoomTime ) );
        img.rectTransform.localScale = Vector2.Lerp( Vector2.one, Vector2.one * ZoomAmount, Helper.Damp( t / ZoomTime ) );
      }

      yield return null;
    }
    while( t != ZoomTime );

    // Sets every image exactly on the target position after the loop.
    foreach( Image img in ImagesToMove )
      img.rectTransform.anchoredPosition = offset;
  }


  public void CalcSunriseSunset()
  {
  }
}
