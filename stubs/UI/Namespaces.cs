// Stand-in for Unity's Playables and SceneManagement namespaces: the game names them in a `using` only, so each holds one type.
namespace UnityEngine.Playables
{
    /// <summary>Only gives the namespace a type.</summary>
    public class PlayableDirector : Behaviour
    {
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Only gives the namespace a type.</summary>
    public static class SceneManager
    {
    }
}
