// Stand-in for UnityEngine.Canvas: only its enabled flag (inherited from Behaviour).
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }
}
