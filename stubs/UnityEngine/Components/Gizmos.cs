// Stand-in for Unity's Gizmos (UnityEngine): lines are kept, not drawn, so the host can read them.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Gizmos
    {
        internal static readonly List<(Vector3 from, Vector3 to, Color color)> lines = new List<(Vector3, Vector3, Color)>();

        public static Color color { get; set; } = Color.white;

        /// <summary>The lines drawn since the last unload.</summary>
        public static IReadOnlyList<(Vector3 from, Vector3 to, Color color)> Lines => lines;

        public static void DrawLine(Vector3 from, Vector3 to) => lines.Add((from, to, color));
    }
}
