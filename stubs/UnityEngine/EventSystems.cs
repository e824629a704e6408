// Stand-in for the Unity engine (UI package: event system interfaces): not the project's code.
namespace UnityEngine.EventSystems;

public interface IEventSystemHandler { }

public interface IPointerDownHandler : IEventSystemHandler
{
    void OnPointerDown(PointerEventData eventData);
}

public class PointerEventData
{
}
