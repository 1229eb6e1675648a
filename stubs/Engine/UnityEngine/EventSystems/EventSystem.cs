// Stand-in for UnityEngine.EventSystems (UIBehaviour, EventSystem, BaseEventData, PointerEventData):
// the event system keeps which object is selected; pointer data carries what the Player passes in.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    // The one enabled last is current.
    public class EventSystem : UIBehaviour
    {
        GameObject m_currentSelected;

        public static EventSystem current { get; set; }
        public int pixelDragThreshold { get; set; } = 5;
        public GameObject currentSelectedGameObject { get { return m_currentSelected; } }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) { m_currentSelected = selected; }

        void OnEnable() { current = this; }
        void OnDisable() { if (current == this) current = null; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 scrollDelta { get; set; }
        public InputButton button { get; set; }
    }
}
