/*
 * Draws one gizmo of the requested shape at a point in the given color.
 */
using UnityEngine;

namespace ExitGames.Client.GUI
{
    public class GizmoTypeDrawer
    {
        /// <summary>
        /// size is the full extent: spheres use half as radius and cubes use it per side, so size 2
        /// gives radius 1 or a 2×2×2 cube.
        /// </summary>
        public static void Draw(Vector3 center, GizmoType type, Color color, float size)
        {
            // Gizmos.color is global and stays set after this call.
            Gizmos.color = color;
            // Any value without a case here draws nothing.
            switch (type)
            {
                case GizmoType.WireSphere:
                    Gizmos.DrawWireSphere(center, size * 0.5f);
                    break;
                case GizmoType.Sphere:
                    Gizmos.DrawSphere(center, size * 0.5f);
                    break;
                case GizmoType.WireCube:
                    Gizmos.DrawWireCube(center, Vector3.one * size);
                    break;
                case GizmoType.Cube:
                    Gizmos.DrawCube(center, Vector3.one * size);
                    break;
            }
        }
    }
}
