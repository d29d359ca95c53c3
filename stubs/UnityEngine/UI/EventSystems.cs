// Stand-in for the Unity engine (UnityEngine): the EventSystems types (UIBehaviour, EventSystem, event data, pointer handlers, raycasters) and UnityEngine.Events. Written from Unity's documented behaviour, not Unity's code.
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	/// <summary>The MonoBehaviour base of the uGUI components, so the player loop sends them its messages.</summary>
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void OnEnable() { }
		protected virtual void OnDisable() { }
	}

	/// <summary>Keeps the selected object. The enabled EventSystems form a list; current is its first. No pointer input is dispatched headless.</summary>
	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> systems = new List<EventSystem>();
		GameObject selected;

		public static EventSystem current
		{
			get
			{
				systems.RemoveAll(s => s == null);
				return systems.Count > 0 ? systems[0] : null;
			}
			set
			{
				systems.Remove(value);
				if (value != null) systems.Insert(0, value);
			}
		}

		/// <summary>Selects an object (null clears the selection); the Selectables of the object left behind are told they lost it.</summary>
		public void SetSelectedGameObject(GameObject selected)
		{
			if (this.selected == selected) return;
			GameObject previous = this.selected;
			this.selected = selected;
			if (previous != null) foreach (Selectable s in previous.GetComponents<Selectable>()) s.Deselected();
		}

		protected override void OnEnable() { if (!systems.Contains(this)) systems.Add(this); }
		protected override void OnDisable() { systems.Remove(this); }
	}

	public class BaseEventData
	{
	}

	public class PointerEventData : BaseEventData
	{
	}

	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

	public abstract class BaseRaycaster : UIBehaviour { }
}

namespace UnityEngine.UI
{
	/// <summary>Lets pointer input hit the graphics of its Canvas; its enabled flag is kept, nothing is cast headless.</summary>
	[RequireComponent(typeof(Canvas))]
	public class GraphicRaycaster : BaseRaycaster { }
}

namespace UnityEngine.Events
{
	public class UnityEvent { }
}
