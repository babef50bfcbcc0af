/*
 * Stand-in for Unity's event system interfaces. The host (the console player) finds the handlers
 * of the object that is tapped or dragged and calls them with a PointerEventData.
 */
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        /** The pointer's screen position, in pixels. */
        public Vector2 position;
        /** The camera of the canvas that the press went to. */
        public Camera pressEventCamera;
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
