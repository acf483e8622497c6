// Stand-in for the Unity engine: plain components holding readable values, and scene loading.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezeAll = 7
    }

    public class Rigidbody2D : Component
    {
        // The engine's fixed physics step, over which a force acts.
        const float fixedStep = 0.02f;

        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1;
        public float gravityScale = 1;
        public PhysicsMaterial2D sharedMaterial;
        public RigidbodyConstraints2D constraints;

        public void AddForce(Vector2 force) => velocity += force / mass * fixedStep;
        public void AddTorque(float torque) => angularVelocity += torque / mass * fixedStep;
    }

    public class DistanceJoint2D : Behaviour
    {
        public float distance;
        public Rigidbody2D connectedBody;
        public Vector2 connectedAnchor;
    }

    public class PhysicsMaterial2D : Object
    {
        public PhysicsMaterial2D(string name) => this.name = name;
    }

    public class Collider2D : Behaviour
    {
    }

    public class Collision2D
    {
        public Collider2D collider;
    }

    public class Animator : Behaviour
    {
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.GetValueOrDefault(name) is true;
        public void SetFloat(string name, float value) => parameters[name] = value;
    }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1, 1, 1);
    }

    public class LineRenderer : Component
    {
        public Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
    }

    public class AudioListener : Behaviour
    {
        // The game's master volume.
        public static float volume { get; set; } = 1;
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class HideInInspectorAttribute : Attribute
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1, 1, 1);
    }

    public class Image : Graphic
    {
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static Scene active;

        // For the host: the code that builds a scene.
        public static void Register(string sceneName, Action build) => scenes[sceneName] = build;
        public static Scene GetActiveScene() => active;

        /// <summary>
        /// The change happens at once here: old objects are destroyed and the builder runs inside
        /// this call, while Unity completes the load in the next frame. An unknown name throws
        /// here, whereas Unity logs an error.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Action build = scenes.GetValueOrDefault(sceneName) ?? throw new ArgumentException("no scene named " + sceneName);
            Host.objects.ToList().ForEach(Host.Kill);
            active.name = sceneName;
            build();
        }
    }
}
