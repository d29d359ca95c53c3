/*
 * Clears the event system's selection when the pointer is released over this object, so the button
 * does not stay selected; it does nothing while the component is disabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UnfocusButton : MonoBehaviour, IPointerUpHandler
{
  public UnfocusButton()
  {}

	// Use this for initialization
	void Start()
	{}

  
  public void OnPointerUp( PointerEventData data )
  {
    if( !enabled )
      return;

    //Unfocus self
    EventSystem.current.SetSelectedGameObject( null );
  }
}
