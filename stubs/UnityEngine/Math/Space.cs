// Stand-in for Unity's Space enum (UnityEngine): the frame a transform operation works in.
namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }
}
