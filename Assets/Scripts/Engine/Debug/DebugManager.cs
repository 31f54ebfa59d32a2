/*
 * A lazily created singleton that gathers one frame's worth of debug output: screen-space text
 * entries kept in a pooled list, and world-space text meshes and line renderers built on pooled
 * GameObjects. Callers add items during a frame, Draw passes each 2D entry to GUI.Label, and
 * Update empties every pool, hiding the 3D objects and resetting the log cursor, so an item lasts
 * only until the next Update. Initialise must run before any 3D item is added, because it finds
 * the DebugContainer that new text and line objects are parented under and take their font from.
 */
using UnityEngine;
using Assets.Scripts.Engine.Utils;
using System;

namespace Assets.Scripts.Engine.Debug
{
    public class DebugManager
    {
        /// <summary>
        /// Created on the first Get call; nothing in this class resets it afterwards.
        /// </summary>
        private static DebugManager instance = null;

        /// <summary>
        /// Log lines start 10 px from the left and 20 px below the top of the screen, and each
        /// further line sits 13 px lower.
        /// </summary>
        private const float TEXTBOX_TEXT_X = 10.0f;
        private const float TEXTBOX_TEXT_Y = 20.0f;
        private const float TEXTBOX_TEXT_OFFSET = 13.0f;

        private DebugContainer debugContainer;

        public int NumDebugTypes { get { return (int)DebugType.Count; } }
        /// <summary>
        /// Holds one flag per DebugType, indexed by the enum value cast to int, so valid indices
        /// run from 0 to DebugType.Count - 1.
        /// </summary>
        private bool[] debugStates = new bool[(int)DebugType.Count];

        private PooledList<DebugText2D> debugText2D = new PooledList<DebugText2D>();
        private PooledList<GameObject> debugText3D = new PooledList<GameObject>();
        private PooledList<GameObject> debugLines = new PooledList<GameObject>();

        /// <summary>
        /// Distance from the top of the screen for the next log line. AddLogText moves it down, and
        /// Update puts it back to the first line.
        /// </summary>
        private float textboxTextY = TEXTBOX_TEXT_Y;

        public static DebugManager Get()
        {
            if (instance == null)
            {
                instance = new DebugManager();
            }

            return instance;
        }
        
        public void Initialise()
        {
            for (int i = 0; i < NumDebugTypes; i++)
            {
                // Every type starts enabled.
                debugStates[i] = true;
            }

            // A DebugContainer must exist in the scene. AddText3D and AddLine3D dereference it the
            // first time they set up a pooled object.
            debugContainer = (DebugContainer)GameObject.FindObjectOfType(typeof(DebugContainer));

            LoadDebugSettings();
        }

        public void AddLogText(string text)
        {
            DebugText2D debugText = debugText2D.CreateObj();
            // The y value is measured from the bottom of the screen, and DebugText2D.Draw flips it
            // back. For example, on a 600 px screen the first line is stored at y = 580 and drawn
            // at 600 - 580 = 20 px from the top, and the next line is drawn at 33.
            debugText.Setup2D(text, new Vector3(TEXTBOX_TEXT_X, Screen.height - textboxTextY, 0.0f));

            textboxTextY += TEXTBOX_TEXT_OFFSET;
        }

        public void AddText3D(string text, Vector3 position, float scale, Color col)
        {
            // Scaling and facing both depend on the main camera, so without one the call adds
            // nothing.
            if (Camera.main == null)
            {
                return;
            }

            GameObject go = debugText3D.CreateObj();
            TextMesh textMesh = go.GetComponent<TextMesh>();
            MeshRenderer mr = go.GetComponent<MeshRenderer>();

            // An object with no TextMesh has not been set up yet, so it gets its name, parent,
            // font and material only once. An object that already has a TextMesh only has its
            // text, size, colour and placement refreshed.
            if (textMesh == null)
            {
                go.name = "DebugText";
                go.transform.parent = debugContainer.transform;
                textMesh = go.AddComponent<TextMesh>();
                mr = go.GetComponent<MeshRenderer>();
                textMesh.font = debugContainer.DebugFont;
                textMesh.font.material = debugContainer.DebugFont.material;
                textMesh.fontSize = 30;
                mr.material = debugContainer.DebugFont.material;
            }

            // Needed because Update deactivates every 3D text object before clearing the pool.
            go.SetActive(true);
            
            textMesh.text = text;
            // The character size is the world size of one pixel at this distance, times 3, times
            // scale. Example: with a 60° field of view, a 10-unit distance and a 1080 px view, 2 *
            // 10 * tan(30°) = 11.547, and 11.547 / 1080 ≈ 0.0107, which gives about 0.032 per unit
            // of scale.
            textMesh.characterSize = CalcScaleAtDist((position - Camera.main.transform.position).magnitude) * 3.0f * scale;
            textMesh.color = col;
            
            go.transform.position = position;
            // Copying the camera rotation turns the text to face the view plane.
            go.transform.rotation = (Camera.main.transform.rotation);
        }

        public void AddLine3D(Vector3 start, Vector3 end, float scale, Color color)
        {
            if (Camera.main == null)
            {
                return;
            }

            GameObject go = debugLines.CreateObj();
            LineRenderer lineRenderer = go.GetComponent<LineRenderer>();

            // Uses the same set-up-once check as AddText3D: only objects without a LineRenderer
            // get a parent and a material.
            if (lineRenderer == null)
            {
                go.name = "DebugLineRenderer";
                go.transform.parent = debugContainer.transform;
                lineRenderer = go.AddComponent<LineRenderer>();
                lineRenderer.material = new Material(Shader.Find("GUI/Text Shader"));
            }

            go.SetActive(true);

            lineRenderer.SetPosition(0, start);
            lineRenderer.SetPosition(1, end);
            lineRenderer.SetColors(color, color);
            // Each end gets its own width, based on its own distance from the camera, so the line
            // stays at about the same on-screen thickness when one end is far away.
            lineRenderer.SetWidth(CalcScaleAtDist((start - Camera.main.transform.position).magnitude) * scale,
                                  CalcScaleAtDist((end - Camera.main.transform.position).magnitude) * scale);
        }

        /// <summary>
        /// Returns the world-space height covered by one screen pixel at the given distance from
        /// Camera.main: the frustum height at that distance divided by the camera's pixel height.
        /// Camera.main must not be null.
        /// </summary>
        public static float CalcScaleAtDist(float dist)
        {
            float frustumHeight = 2.0f * dist * Mathf.Tan(Camera.main.fieldOfView * 0.5f * Mathf.Deg2Rad);
            return frustumHeight / Camera.main.pixelHeight;
        }

        public void AddText2D(string text, Vector3 position)
        {
            DebugText2D debugText = debugText2D.CreateObj();
            debugText.Setup2D(text, position);
        }
        
        /// <summary>
        /// Every item added since the last Update is thrown away here, so each item must be added
        /// again every frame to stay visible.
        /// </summary>
        public void Update(float dt)
        {
            debugText2D.Clear();

            textboxTextY = TEXTBOX_TEXT_Y;

            // Deactivation comes before Clear so that pooled objects stay hidden until AddText3D
            // or AddLine3D activates them again.
            foreach (GameObject go in debugText3D)
            {
                go.SetActive(false);
            }

            debugText3D.Clear();

            foreach (GameObject go in debugLines)
            {
                go.SetActive(false);
            }

            debugLines.Clear();
        }

        public void Draw()
        {
            foreach (var debugText in debugText2D)
            {
                debugText.Draw();
            }
        }

        public void SetDebugState(DebugType type, bool enabled)
        {
            // The flag changes before SaveDebugSettings runs, so the save step sees the new value.
            debugStates[(int)type] = enabled;
            SaveDebugSettings();
        }

        private void LoadDebugSettings()
        {

        }

        private void SaveDebugSettings()
        {

        }

        /// <summary>
        /// Returns true for any type passed in.
        /// </summary>
        public bool IsDebugTypeEnabled(System.Enum type)
        {
            return true;
        }
    }
}
