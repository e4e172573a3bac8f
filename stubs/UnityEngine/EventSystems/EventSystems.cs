// Stand-in for the Unity engine's event system namespace, which a script names in a using.
namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
    }
}
