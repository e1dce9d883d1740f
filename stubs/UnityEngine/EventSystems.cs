// Stand-in for Unity's UnityEngine.EventSystems, written for this project: the EventSystem
// (current, selection, pointer over UI), the drag handler interfaces and the event data. The host
// sends drags with StandIn.Drag.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class UIBehaviour : MonoBehaviour { }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 delta { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        GameObject selected;

        /// <summary>The first enabled EventSystem on an active object.</summary>
        public static EventSystem current
        {
            get { foreach (var e in FindObjectsOfType<EventSystem>()) if (e.enabled) return e; return null; }
        }
        public GameObject currentSelectedGameObject => selected;
        public void SetSelectedGameObject(GameObject selectedGameObject) => selected = selectedGameObject;
        /// <summary>Whether the finger (or the mouse, -1) is over UI: the ids the host put in StandIn.PointersOverUI.</summary>
        public bool IsPointerOverGameObject(int pointerId = -1) => StandIn.PointersOverUI.Contains(pointerId);
    }
}
