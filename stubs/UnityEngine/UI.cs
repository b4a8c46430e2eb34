// Stand-in for Unity's UI module (UnityEngine.UI), its event system (UnityEngine.EventSystems),
// UnityEngine.Events and the Canvas. Nothing is drawn: graphics keep their state; a Button's
// onClick runs only while it is active and interactable; EventTrigger entries and drag handlers
// run on the pointer events the host sends.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        // A call is a delegate, or (as the editor stores it) a target, a method and its argument.
        internal class Call { public Delegate del; public Object target; public MethodInfo method; public object[] args; }
        internal List<Call> calls = new List<Call>();

        public void RemoveAllListeners() => calls.RemoveAll(c => c.del != null);

        /// <summary>Host: binds the event as the editor's persistent call does (target's method, with an optional argument).</summary>
        public void AddPersistentListener(Object target, string method, params object[] args) =>
            calls.Add(new Call { target = target, args = args, method = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public, null, args.Select(a => a.GetType()).ToArray(), null) ?? throw new MissingMethodException(target.GetType().Name, method) });

        protected void InvokeCalls(params object[] eventArgs)
        {
            foreach (var c in calls.ToList())
            {
                try
                {
                    if (c.del != null) c.del.DynamicInvoke(c.del.Method.GetParameters().Length == 0 ? null : eventArgs);
                    else if (c.target) c.method.Invoke(c.target, c.args);
                }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            }
        }

        // Instantiate: listeners bound to a component of the cloned tree are bound to its clone;
        // the others are not copied, as in Unity.
        internal UnityEventBase CloneFor(Dictionary<object, object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var c in calls)
            {
                if (c.del != null)
                {
                    if (c.del.Target != null && map.TryGetValue(c.del.Target, out var t))
                        copy.calls.Add(new Call { del = Delegate.CreateDelegate(c.del.GetType(), t, c.del.Method) });
                }
                else copy.calls.Add(new Call { target = (Object)Engine.Remap(c.target, map), method = c.method, args = c.args.Select(a => Engine.Remap(a, map)).ToArray() });
            }
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(new Call { del = call });
        public void Invoke() => InvokeCalls();
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(new Call { del = call });
        public void Invoke(T0 arg) => InvokeCalls(arg);
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }
    public class PointerEventData : BaseEventData { public Vector2 delta; public PointerEventData() { } public PointerEventData(EventSystem eventSystem) { } }
    public class AxisEventData : BaseEventData { public Vector2 moveVector; }

    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }

    public enum EventTriggerType { PointerDown, Move }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : Events.UnityEvent<BaseEventData> { }
        public class Entry { public EventTriggerType eventID; public TriggerEvent callback = new TriggerEvent(); }
        public List<Entry> triggers = new List<Entry>();
        public virtual void OnPointerDown(PointerEventData eventData) { foreach (var e in triggers.Where(e => e.eventID == EventTriggerType.PointerDown).ToList()) e.callback.Invoke(eventData); }
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current => FindObjectOfType<EventSystem>();
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

        /// <summary>Host: sends an event of that type to the object's EventTrigger entries.</summary>
        public static bool Send(GameObject target, EventTriggerType type, BaseEventData data)
        {
            var entries = target.GetComponent<EventTrigger>()?.triggers.Where(e => e.eventID == type).ToList();
            if (entries == null || entries.Count == 0) return false;
            foreach (var e in entries) e.callback.Invoke(data);
            return true;
        }

        /// <summary>Host: drags by dx (begin, drag, end) on the object or the nearest parent that handles drags.</summary>
        public static bool Drag(GameObject target, float dx)
        {
            for (var t = target.transform; t != null; t = t.parent)
            {
                var handler = t.gameObject.GetComponent<IDragHandler>();
                if (handler == null) continue;
                var data = new PointerEventData { delta = new Vector2(dx, 0) };
                Safe(() => t.gameObject.GetComponent<IBeginDragHandler>()?.OnBeginDrag(data));
                Safe(() => handler.OnDrag(data));
                Safe(() => t.gameObject.GetComponent<IEndDragHandler>()?.OnEndDrag(data));
                return true;
            }
            return false;
        }

        static void Safe(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Image : Graphic
    {
        public enum Type { Simple, Sliced }
        public Sprite sprite, overrideSprite;
        public bool preserveAspect;
        public Type type;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public void Select()
        {
            var es = EventSystem.current;
            if (es != null) es.SetSelectedGameObject(gameObject);
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>Host: a click, which runs onClick only while the button is active and interactable.</summary>
        public bool Click()
        {
            if (!isActiveAndEnabled || !interactable) return false;
            onClick.Invoke();
            return true;
        }
    }

    public class InputField : Selectable { public string text = ""; }

    public class ScrollRect : MonoBehaviour
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public MovementType movementType = MovementType.Elastic;
        public Vector2 normalizedPosition;
        public float horizontalNormalizedPosition { get => normalizedPosition.x; set => normalizedPosition.x = value; }
        public float verticalNormalizedPosition { get => normalizedPosition.y; set => normalizedPosition.y = value; }
    }
}
