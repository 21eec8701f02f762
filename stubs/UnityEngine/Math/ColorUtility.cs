// Stand-in for Unity's ColorUtility (UnityEngine): only ToHtmlStringRGB, which the game calls.
namespace UnityEngine
{
    public static class ColorUtility
    {
        // Upper-case "RRGGBB", no '#', no alpha.
        public static string ToHtmlStringRGB(Color color)
        {
            return Channel(color.r) + Channel(color.g) + Channel(color.b);
        }

        private static string Channel(float v)
        {
            return Mathf.Clamp(Mathf.RoundToInt(v * 255f), 0, 255).ToString("X2");
        }
    }
}
