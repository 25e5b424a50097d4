// Stand-in for Unity's UnityEngine.EventSystems: EventSystem.current, pointer event data and handlers; the EventSystem sends pointer clicks and drags to the collider under the mouse, as a Physics(2D)Raycaster on the main camera would.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public abstract class UIBehaviour : MonoBehaviour { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        public int pixelDragThreshold { get; set; } = 10;

        private PointerEventData m_Pointer;
        private GameObject m_Pressed;
        private bool m_Dragging;

        private void OnEnable() { current = this; }

        private void OnDisable() { if (current == this) current = null; }

        // Nothing is drawn, so the pointer is never over a UI graphic.
        public bool IsPointerOverGameObject(int pointerId) => false;

        private void Update()
        {
            Vector2 pos = Input.mousePosition;
            if (Input.GetMouseButtonDown(0))
            {
                m_Pointer = new PointerEventData(this) { position = pos, pressPosition = pos };
                m_Pressed = ObjectUnderPointer(pos);
                m_Dragging = false;
            }
            if (m_Pointer == null) return;
            m_Pointer.position = pos;
            if (!m_Dragging && m_Pressed != null && (pos - m_Pointer.pressPosition).sqrMagnitude >= pixelDragThreshold * pixelDragThreshold)
            {
                m_Dragging = true;
                Send<IBeginDragHandler>(m_Pressed, h => h.OnBeginDrag(m_Pointer));
            }
            if (m_Dragging) Send<IDragHandler>(m_Pressed, h => h.OnDrag(m_Pointer));
            if (Input.GetMouseButton(0)) return;
            if (m_Dragging) Send<IEndDragHandler>(m_Pressed, h => h.OnEndDrag(m_Pointer));
            if (m_Pressed != null && ObjectUnderPointer(pos) == m_Pressed) Send<IPointerClickHandler>(m_Pressed, h => h.OnPointerClick(m_Pointer));
            m_Pointer = null;
            m_Pressed = null;
            m_Dragging = false;
        }

        // As Unity's ExecuteEvents: the first object from the target up its parents that has a handler gets the event.
        private static void Send<T>(GameObject target, System.Action<T> call) where T : class, IEventSystemHandler
        {
            for (Transform t = target != null ? target.transform : null; t != null; t = t.parent)
            {
                var handlers = new List<T>();
                foreach (MonoBehaviour b in t.GetComponents<MonoBehaviour>())
                    if (b is T h && b.isActiveAndEnabled) handlers.Add(h);
                if (handlers.Count == 0) continue;
                foreach (T h in handlers) call(h);
                return;
            }
        }

        // What the main camera's ray finds first through 3D colliders, else through 2D colliders (the physics' own pointer pick).
        private static GameObject ObjectUnderPointer(Vector2 screenPosition)
        {
            GameObject[] hits = PhysicsWorld.PointerTargets(screenPosition);
            return hits[0] != null ? hits[0] : hits[1];
        }
    }
}
