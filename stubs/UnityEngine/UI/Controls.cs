// Stand-in for the Unity engine (UnityEngine): uGUI controls (Selectable, Button, Toggle, Slider, Scrollbar, ScrollRect, InputField). Written from Unity's documented behaviour, not Unity's code.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>The base of controls that take input. Nothing is drawn and no pointer input reaches them headless.</summary>
	public class Selectable : UIBehaviour
	{
		[field: SerializeField] public bool interactable { get; set; } = true;

		/// <summary>Called by the EventSystem when another object takes the selection from this one.</summary>
		internal virtual void Deselected() { }
	}

	public class Button : Selectable { }

	public class Toggle : Selectable
	{
		[field: SerializeField] public bool isOn { get; set; }
	}

	/// <summary>A value kept between minValue and maxValue (0 and 1 at first).</summary>
	public class Slider : Selectable
	{
		[SerializeField] float minimum;
		[SerializeField] float maximum = 1f;
		[SerializeField] float current;

		public float value { get { return current; } set { current = Mathf.Clamp(value, minimum, maximum); } }
		public float maxValue { get { return maximum; } set { maximum = value; this.value = current; } }
	}

	public class Scrollbar : Selectable { }

	/// <summary>A scrolled view. Headless nothing drags it, so velocity only changes when set.</summary>
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		[field: SerializeField] public Scrollbar verticalScrollbar { get; set; }
		public Vector2 velocity { get; set; }
	}

	public class InputField : Selectable
	{
		[SerializeField] string textValue = string.Empty;

		public string text { get { return textValue; } set { textValue = value ?? string.Empty; } }
		/// <summary>Whether the field takes typed text: from ActivateInputField until it is deselected.</summary>
		public bool isFocused { get; private set; }

		public void ActivateInputField() { if (isActiveAndEnabled && interactable) isFocused = true; }
		/// <summary>Moves the caret to the end of the text; with shift only the selection end moves. No caret is kept headless.</summary>
		public void MoveTextEnd(bool shift) { }
		internal override void Deselected() { isFocused = false; }
	}
}
