/*
 * Copies the shared sensitivity option onto a slider every frame. When the slider changes, it
 * writes the value back to the options object and its own slider, then calls its save method.
 */
using UnityEngine;
using UnityEngine.UI;

public class SensitivityBar : MonoBehaviour
{
  public Slider Bar;

  
	void Start()
	{
	}


	void Update()
	{
    if( Options2.Instance ) //Level select doesn't have this
		  Bar.value = Options2.Instance.Sensitivity;
	}

  
  public void Change()
  {
    if( Options2.Instance )
    {
      Options2.Instance.Sensitivity = Bar.value;
      Options2.Instance.SensitivityBar.value = Bar.value;
      Options2.Instance.SaveUponLevelCompletion();
    }
  }
}
