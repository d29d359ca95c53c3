using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SetParentActive : MonoBehaviour
{
  public SetParentActive()
  {
  }


	void Start()
	{}


  void OnEnable()
  {
    StartCoroutine( setActive( true ) );
  }


  void OnDisable()
  {
    transform.parent.gameObject.SetActive( false );
  }


  /// <summary>
  /// The parent follows this object's active state; activation happens one frame later.
  /// </summary>
  IEnumerator setActive( bool active )
  {
    yield return null;
    transform.parent.gameObject.SetActive( active );
  }
}
