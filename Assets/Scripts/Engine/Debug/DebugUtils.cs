/*
 * Static shortcuts for drawing debug lines, rays, log text and screen or world text from anywhere.
 * Each overload without a DebugType passes DebugType.Default to the typed overload of the same
 * name.
 */
using UnityEngine;

namespace Assets.Scripts.Engine.Debug
{
    public static class DebugUtils
    {
        public static void DrawLine(Vector3 start, Vector3 end, float scale, Color color)
        {
            DrawLine(DebugType.Default, start, end, scale, color);
        }

        public static void DrawLine(DebugType type, Vector3 start, Vector3 end, float scale, Color color)
        {
            
        }

        /// <summary>
        /// A ray takes a start point and a direction instead of an end point.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, float scale, Color color)
        {
            DrawRay(DebugType.Default, start, dir, scale, color);
        }

        public static void DrawRay(DebugType type, Vector3 start, Vector3 dir, float scale, Color color)
        {
            
        }

        public static void DrawLogText(string text)
        {
            DrawLogText(DebugType.Default, text);
        }

        public static void DrawLogText(DebugType type, string text)
        {
            
        }

        /// <summary>
        /// The position is in screen pixels, unlike DrawText3D, which takes a world position.
        /// </summary>
        public static void DrawText2D(string text, Vector3 screenPos)
        {
            DrawText2D(DebugType.Default, text, screenPos);
        }

        public static void DrawText2D(DebugType type, string text, Vector3 screenPos)
        {
        }

        /// <summary>
        /// The scale and colour apply to text placed at a world position.
        /// </summary>
        public static void DrawText3D(string text, Vector3 worldPos, float scale, Color col)
        {
            DrawText3D(DebugType.Default, text, worldPos, scale, col);
        }

        public static void DrawText3D(DebugType type, string text, Vector3 worldPos, float scale, Color col)
        {
        }

        /// <summary>
        /// Returns true for any type passed in.
        /// </summary>
        public static bool IsActive(DebugType type)
        {
            return true;
        }
    }
}
