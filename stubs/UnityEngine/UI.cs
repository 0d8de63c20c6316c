// Stands in for Unity's UI: UnityEngine.UI (Image, Text, Button, Mask, GraphicRaycaster),
// UnityEngine.Events (UnityEvent) and UnityEngine.EventSystems (EventSystem). Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public float fillAmount { get; set; } = 1;
        public void SetNativeSize() { }
    }

    public class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    public class Button : MonoBehaviour
    {
        Image img;
        public bool interactable { get; set; } = true;
        public UnityEvent onClick { get; set; } = new UnityEvent();
        // The button's target graphic; unset, the Image on the same object.
        public Image image { get => img != null ? img : GetComponent<Image>(); set => img = value; }
    }

    public class Mask : MonoBehaviour { }

    public class GraphicRaycaster : MonoBehaviour { }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        // The first enabled EventSystem on an active object.
        public static EventSystem current => Array.Find(FindObjectsOfType<EventSystem>(), e => e.enabled);
        public GameObject currentSelectedGameObject => null;
        public bool IsPointerOverGameObject() => false;
    }
}

namespace UnityEngine.Android
{
    // Only imported by the game; this namespace holds nothing it uses.
    public static class Permission { }
}

namespace UnityEngine.Assertions
{
    // Only imported by the game; this namespace holds nothing it uses.
    public static class Assert { }
}
