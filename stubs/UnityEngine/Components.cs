// Stand-in for the Unity engine's built-in components: not the engine, only the members that
// src/, the example and the tests use.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        /// <summary>The box's lower left and upper right corners in the world.</summary>
        internal Vector2 min => Corner(-0.5f);
        internal Vector2 max => Corner(0.5f);

        Vector2 Corner(float side)
        {
            var scale = transform.lossyScale;
            return transform.position + new Vector3(Math.Abs(scale.x * size.x) * side, Math.Abs(scale.y * size.y) * side, 0);
        }

        internal bool Overlaps(BoxCollider2D other) =>
            min.x < other.max.x && other.min.x < max.x && min.y < other.max.y && other.min.y < max.y;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetFloat(string parameter, float value) => floats[parameter] = value;
        public float GetFloat(string parameter) => floats.TryGetValue(parameter, out var value) ? value : 0;
        public void SetBool(string parameter, bool value) => bools[parameter] = value;
        public bool GetBool(string parameter) => bools.TryGetValue(parameter, out var value) && value;
    }

    /// <summary>No sound device: Play counts the times the source played.</summary>
    public class AudioSource : Behaviour
    {
        public int timesPlayed { get; private set; }

        public void Play() => timesPlayed++;
    }

    /// <summary>An orthographic camera; Camera.main is the one on the object tagged MainCamera.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => Array.Find(FindObjectsOfType<Camera>(), c => c.tag == "MainCamera");

        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            var pixelsPerUnit = Screen.height / (2 * orthographicSize);
            var offset = point - transform.position;
            return new Vector3(offset.x * pixelsPerUnit + Screen.width / 2f, offset.y * pixelsPerUnit + Screen.height / 2f, offset.z);
        }
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }
}
