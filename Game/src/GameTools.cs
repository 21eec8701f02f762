/*
 * Static Unity helpers: one writes a console message with a coloured, bracketed header; one swaps
 * a single material slot on a renderer; the rest draw a CharacterController's capsule as gizmos.
 * The capsule drawing runs in a chain: GizmoDrawController works out where the two end spheres are
 * centred and calls DrawWireCapsule. DrawWireCapsule draws four side lines and then two
 * hemispheres through GizmoDrawHemisphere, which builds its rings with GizmoDrawWireCircle.
 * Because they use Gizmos calls, these methods only draw anything when called from Unity's gizmo
 * callbacks.
 */
using UnityEngine;
public static class GameTools
{
    /// <summary>
    /// Добавляет сообщения в log
    /// </summary>
    /// <param name="header">Заголовок, который будет выделен цветом, и будут заключением в скобки '[]'</param>
    /// <param name="message">Тест, который будет добавлен в лог</param>
    /// <param name="color">Пример: Color.White, Color.Red, Color.Blue и т.д.</param>
    public static void ShowLog(string header, string message, Color color) { Debug.Log("<color=#" + ColorUtility.ToHtmlStringRGB(color) + ">[" + header + "]</color> " + message); }


    /// <summary>
    /// Unity's renderer.materials getter returns an array copy, so changing one element of it has
    /// no effect until the whole array is assigned back. An index outside the array throws.
    /// </summary>
    public static void ChangeMaterial(MeshRenderer renderer, Material material, int index = 0) { Material[] newMaterials = renderer.materials; newMaterials[index] = material; renderer.materials = newMaterials; }
    public static void GizmoDrawController(CharacterController controller)
    {
        Gizmos.color = Color.yellow;
        float h = controller.height; float r = controller.radius;
        Vector3 centerWorld = controller.gameObject.transform.TransformPoint(controller.center);
        // The hemisphere centres sit half the height minus one radius from the centre. For
        // example, height 2 and radius 0.5 give an offset of 0.5, so the capsule spans 1 unit
        // above and below the centre. Height and radius are used unscaled, and the offset follows
        // world up.
        Vector3 offset = Vector3.up * (h * 0.5f - r);
        Vector3 bottom = centerWorld - offset; Vector3 topCenter = centerWorld + offset;
        DrawWireCapsule(bottom, topCenter, r);
    }
    public static void DrawWireCapsule(Vector3 bottom, Vector3 top, float radius)
    {
        Gizmos.color = Color.yellow;
        // The four side lines run along the world forward, back, left and right edges, one radius
        // out from the axis.
        Gizmos.DrawLine(bottom + Vector3.forward * radius, top + Vector3.forward * radius);
        Gizmos.DrawLine(bottom + Vector3.back * radius, top + Vector3.back * radius);
        Gizmos.DrawLine(bottom + Vector3.left * radius, top + Vector3.left * radius);
        Gizmos.DrawLine(bottom + Vector3.right * radius, top + Vector3.right * radius);
        GizmoDrawHemisphere(top, Vector3.up, radius);
        GizmoDrawHemisphere(bottom, Vector3.down, radius);
    }
    public static void GizmoDrawHemisphere(Vector3 center, Vector3 direction, float radius)
    {
        // With 12 segments the step is 15°, and the loop runs i = 0..6, which gives angles from 0°
        // to 90°. At 0° the ring has radius 0 at the pole, one radius along direction. At 90° it
        // is the full-radius equator at the centre.
        int segments = 12;
        float angleStep = (180f / segments) * Mathf.Deg2Rad;

        // Вертикальные кольца (полусферы)
        for (int i = 0; i <= segments / 2; i++)
        {
            float angle = i * angleStep;
            float currentRadius = Mathf.Sin(angle) * radius;
            float yOffset = Mathf.Cos(angle) * radius;

            GizmoDrawWireCircle(center + direction * yOffset, direction, currentRadius, segments);
        }

        // Горизонтальные меридианы для объема
        for (int i = 0; i < 8; i++)
        {
            // Eight spokes at 45° steps always lie in the world XZ plane, whatever the direction
            // is.
            float angle = i * Mathf.PI / 4;
            Vector3 end = center + new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle)) * radius;
            Gizmos.DrawLine(center, end);
        }
    }

    public static void GizmoDrawWireCircle(Vector3 center, Vector3 normal, float radius, int segments = 20)
    {
        // Находим перпендикулярные векторы для создания плоскости круга
        Vector3 localRight = Vector3.Cross(normal, Vector3.up);
        // When the normal is almost parallel to world up, the cross product with up is near zero,
        // so world right is used instead. For the capsule's up and down normals this fallback
        // always applies: up × right gives (0,0,-1), and localForward then becomes (-1,0,0), a
        // circle in the XZ plane.
        if (localRight.magnitude < 0.1f) localRight = Vector3.Cross(normal, Vector3.right);
        localRight.Normalize();
        Vector3 localForward = Vector3.Cross(normal, localRight);

        // Each segment is a chord between neighbouring angles. The last chord ends at 360°, which
        // closes the circle at its start point.
        float angleStep = (360f / segments) * Mathf.Deg2Rad;

        for (int i = 0; i < segments; i++)
        {
            float angleCurrent = i * angleStep;
            float angleNext = (i + 1) * angleStep;

            Vector3 p1 = center + (localRight * Mathf.Cos(angleCurrent) + localForward * Mathf.Sin(angleCurrent)) * radius;
            Vector3 p2 = center + (localRight * Mathf.Cos(angleNext) + localForward * Mathf.Sin(angleNext)) * radius;

            Gizmos.DrawLine(p1, p2);
        }
    }
}
