// Plain stand-in for Unity's UI event system, written for this project: the pointer-over-UI answer is a settable state.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static EventSystem active;

        // Non-Unity: what IsPointerOverGameObject answers for every pointer (the start or a test sets it).
        public static bool PointerOverGameObject;

        public static EventSystem current
        {
            get
            {
                if (active == null)
                    active = new GameObject("EventSystem").AddComponent<EventSystem>();
                return active;
            }
            set => active = value;
        }

        void OnEnable()
        {
            active = this;
        }

        public bool IsPointerOverGameObject(int pointerId) => PointerOverGameObject;

        public bool IsPointerOverGameObject() => PointerOverGameObject;
    }
}
