// Stand-in for Unity's UI, events and event system (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems, UnityEngine.SceneManagement, and the editor's UnityEditor.Events for
// the scene's own wiring), written for this project: the UI components keep their values, a Button
// runs its listeners when the host clicks it, and the event system knows whether the pointer is
// over a UI element.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	// The persistent listeners are the scene's wiring (the inspector's); RemoveAllListeners only
	// takes away those added from scripts, and the persistent ones are called first.
	public abstract class UnityEventBase
	{
		internal readonly List<UnityAction> persistent = new List<UnityAction>();
		internal readonly List<UnityAction> listeners = new List<UnityAction>();
		public void RemoveAllListeners() { listeners.Clear(); }
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke()
		{
			foreach(UnityAction call in persistent.ToArray()) call();
			foreach(UnityAction call in listeners.ToArray()) call();
		}
	}
}

namespace UnityEditor.Events
{
	/// <summary>The editor's way to wire an event in the scene, as the inspector does.</summary>
	public static class UnityEventTools
	{
		public static void AddPersistentListener(UnityEngine.Events.UnityEvent unityEvent, UnityEngine.Events.UnityAction call) { unityEvent.persistent.Add(call); }
	}
}

namespace UnityEngine.UI
{
	internal static class UIHost
	{
		internal static GameObject overUI;
		internal static void Reset() { overUI = null; }
	}

	public class Graphic : Behaviour
	{
		public Color color { get; set; } = new Color(1, 1, 1, 1);
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Image : Graphic { }

	public class Text : Graphic
	{
		public string text { get; set; } = string.Empty;
	}

	public class Selectable : Behaviour
	{
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : Events.UnityEvent { }
		ButtonClickedEvent clicked = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return clicked; } }
	}

	public class Shadow : Behaviour
	{
		public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f);
	}

	public class Outline : Shadow { }
}

namespace UnityEngine.EventSystems
{
	public struct RaycastResult
	{
		public GameObject gameObject;
	}

	public class PointerEventData
	{
		public PointerEventData(EventSystem eventSystem) { }
		public Vector2 position { get; set; }
	}

	public class EventSystem : Behaviour
	{
		static EventSystem host;

		public static EventSystem current
		{
			get
			{
				EventSystem found = FindObjectOfType<EventSystem>();
				if(found != null) return found;
				if(host == null) host = EngineHost.Prefab("EventSystem").AddComponent<EventSystem>();
				return host;
			}
		}

		public bool IsPointerOverGameObject()
		{
			return UI.UIHost.overUI != null && UI.UIHost.overUI.activeInHierarchy;
		}

		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			if(IsPointerOverGameObject()) raycastResults.Add(new RaycastResult { gameObject = UI.UIHost.overUI });
		}
	}
}

namespace UnityEngine.SceneManagement
{
	// The scripts import this namespace and use nothing from it.
	internal static class SceneManager { }
}
