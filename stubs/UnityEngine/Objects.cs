// A plain stand-in for the Unity engine, not the engine itself: the objects and components that the
// scripts of src/ and the host in example/ call, with only the members that they use.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Clones the object of a template (or of a level object) with copies of its components and
        /// their field values, at the given place. Given a component, returns the clone's one.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            foreach (Component component in source.components.Where(c => !(c is Transform)))
            {
                copy.Attach((Component)component.Copy());
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            if (original is GameObject)
            {
                return (T)(Object)copy;
            }
            return (T)(Object)copy.components.First(c => c.GetType() == original.GetType());
        }

        /// <summary>
        /// The object goes at the end of the frame, leaving its contacts with no Exit message.
        /// </summary>
        public static void Destroy(Object obj)
        {
            ((GameObject)obj).destroyed = true;
        }

        public static T FindObjectOfType<T>()
        {
            return Engine.Live().SelectMany(o => o.components.OfType<T>()).FirstOrDefault();
        }

        internal object Copy()
        {
            return MemberwiseClone();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;

        /// <summary>
        /// A new object is part of the level; Engine.Template makes one that is not.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        // This object's components first, then its children's, depth first.
        public T[] GetComponentsInChildren<T>()
        {
            return transform.Tree().SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public static GameObject Find(string name)
        {
            return Engine.Live().FirstOrDefault(o => o.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.Live().FirstOrDefault(o => o.tag == tag);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }
    }

    /// <summary>
    /// Children follow their parent: a child's place is its parent's plus its local offset.
    /// Rotation is held for the screen, and turns no child.
    /// </summary>
    public class Transform : Component
    {
        private Vector3 local;
        private Transform parentTransform;
        private readonly List<Transform> children = new List<Transform>();
        public Quaternion rotation = Quaternion.identity;

        public Vector3 localPosition
        {
            get { return local; }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? local : parentTransform.position + local; }
            set { local = parentTransform == null ? value : value - parentTransform.position; }
        }

        // A new parent keeps the child where it is.
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 place = position;
                if (parentTransform != null)
                {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
                position = place;
            }
        }

        internal IEnumerable<Transform> Tree()
        {
            return new[] { this }.Concat(children.SelectMany(c => c.Tree()));
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public enum ForceMode
    {
        Impulse
    }

    /// <summary>
    /// The physics step moves the body by velocity times the step; a body whose velocity no script
    /// set in the step slows to rest, as on a floor.
    /// </summary>
    public class Rigidbody : Component
    {
        public float mass = 1;
        internal Vector3 speed;
        internal bool driven;

        public Vector3 velocity
        {
            get { return speed; }
            set
            {
                speed = value;
                driven = true;
            }
        }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        // A mass of 0 gives no movement.
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (mass > 0)
            {
                speed = speed + force * (1 / mass);
            }
        }
    }

    /// <summary>
    /// A sphere of radius around its object.
    /// </summary>
    public class Collider : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    /// <summary>
    /// Holds its bools and the last trigger set, so that the screen can show them.
    /// </summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public string trigger;

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.ContainsKey(name) && bools[name];
        }

        public void SetTrigger(string name)
        {
            trigger = name;
        }
    }

    // Art is blank: a sprite or a mesh is only its name.
    public class Sprite : Object
    {
    }

    public class Mesh : Object
    {
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Canvas : Behaviour
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }
}
