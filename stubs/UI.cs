// Stand-in for Unity's UI, events and event system (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems, UnityEngine.SceneManagement), written for this project: the UI
// components keep their values, a Button runs its listeners when the host clicks it, and the event
// system knows whether the pointer is over a UI element.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	// What a scene's builder wires stands for the inspector's (persistent) listeners: as in Unity,
	// they run first and RemoveAllListeners leaves them.
	public abstract class UnityEventBase
	{
		internal readonly List<UnityAction> listeners = new List<UnityAction>();
		internal readonly List<UnityAction> persistent = new List<UnityAction>();
		public void RemoveAllListeners() { listeners.Clear(); }
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { (EngineHost.Building ? persistent : listeners).Add(call); }
		public void Invoke()
		{
			foreach(UnityAction call in persistent.ToArray()) call();
			foreach(UnityAction call in listeners.ToArray()) call();
		}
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
