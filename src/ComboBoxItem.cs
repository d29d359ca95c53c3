/*
 * Drives one dropdown row, with its colours, text, background and owner set by ComboBox after it
 * adds this component. On hover it clears every row's highlight, then lights itself. On click it
 * reports its sibling index and text to the owner and plays the owner's AudioSource if there is
 * one.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ComboBoxItem : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler {
	internal Color cFontSel, cFontUnsel, cBackSel, cBackUnsel;
	internal Image Background;
	internal Text Font;
	internal ComboBox Parent;
	
	void Start() {
	}
	
	void Update() {
		
	}
	
	public void Highlight(bool lit) {
		Font.color = lit ? cFontSel : cFontUnsel;
		Background.color = lit ? cBackSel : cBackUnsel;
	}
	
	public void OnPointerEnter(PointerEventData data) {
		Parent.ResetHighlights();
		Highlight(true);
	}
	
	public void OnPointerExit(PointerEventData data) {
		Font.color = cFontUnsel;
		Background.color = cBackUnsel;
	}
	
	public void OnPointerClick(PointerEventData data) {
		Parent.SetIndex(transform.GetSiblingIndex(), Font.text);
		if(Parent.AudioSource)
			Parent.AudioSource.Play();
	}
}
