// Stand-in for UnityEngine.EventSystems.PointerEventData: the pointer positions the host passes to drag handlers.
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
    }
}
