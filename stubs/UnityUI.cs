// Stand-in for the Unity engine's UI and events: they keep what the scripts set and call the listeners.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (var l in listeners.ToList()) l(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour { public Color color = Color.white; }
    public class Image : Graphic { public Sprite sprite; public float fillAmount = 1; }
    public class Text : Graphic { public string text = ""; }
    public class RawImage : Graphic { public Texture texture; }
    public class Selectable : Behaviour { public bool interactable = true; }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
        // Listeners added at run time are not copied with the object.
        internal override void Cloned() { base.Cloned(); onClick = new UnityEvent(); }
    }
}
