// Stand-in glue for Unity's scene unload (UnityEngine): the engine's Unload resets the localization settings.
using UnityEngine.Localization.Settings;

namespace UnityEngine
{
    public static partial class Engine
    {
        static partial void ResetLocalization()
        {
            LocalizationSettings.Reset();
        }
    }
}
