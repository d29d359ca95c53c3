/*
 * Hover component for a single button. On enter it writes its phrase into the shared MouseOverText
 * label; on exit it clears and hides that label.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MouseOverButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

	public MouseOverText Parent;
	public string Text;

	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Attaches a new instance to the button's object; each call adds another component.
	/// </summary>
	public static void Create(GameObject go, MouseOverText parent, string phrase){
		MouseOverButton temp = go.AddComponent<MouseOverButton>();
		temp.Parent = parent;
		temp.Text = phrase;
	}

	public void OnPointerEnter(PointerEventData data){
		Parent.Text.text       = Text;
		Parent.Text.enabled    = true;
	}

	public void OnPointerExit(PointerEventData data){
		Parent.Text.text       = string.Empty;
		Parent.Text.enabled    = false;
	}

	void OnDisable(){

	}
}
