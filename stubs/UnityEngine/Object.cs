// Stand-in for the engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform): no engine runs here, so these hold just what the
// game's code calls and what src/GameScene.cs needs to build its scene.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Instantiate(original);
        }

        public static Object Instantiate(Object original)
        {
            return Engine.Instantiate(original);
        }

        /// <summary>Destroys the object or component at the end of the frame.</summary>
        public static void DestroyObject(Object obj)
        {
            Engine.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.persistent = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal bool active = true;
        internal bool asset;
        internal bool persistent;
        internal readonly List<Component> parts = new List<Component>();

        public string tag = "Untagged";

        /// <summary>A RectTransform among the types makes a UI object, as in the engine.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.objects.Add(this);
            Engine.Attach(this, Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
            foreach (Type type in components) {
                if (type != typeof(RectTransform)) {
                    AddComponent(type);
                }
            }
        }

        public Transform transform
        {
            get { return (Transform)parts[0]; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy) {
                Engine.AwakeTree(this);
            } else if (was && !activeInHierarchy) {
                Engine.StopInactiveRoutines();
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component part in parts) {
                if (part is T found && !part.destroyed) {
                    return found;
                }
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component part = (Component)Activator.CreateInstance(type, true);
            Engine.Attach(this, part);
            if (activeInHierarchy) {
                Engine.AwakeTree(this);
            }
            return part;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal int order;
        internal bool awoken;
        internal bool started;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public string tag
        {
            get { return owner.tag; }
        }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine to its first yield now, then on as the engine's frames go.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }
    }

    public class Transform : Component
    {
        [SerializeField]
        Vector3 m_Position;
        [SerializeField]
        Vector3 m_LocalScale = Vector3.one;

        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>World position; a parent's move does not carry its children, as nothing here needs it.</summary>
        public Vector3 position
        {
            get { return m_Position; }
            set { m_Position = value; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Transform parent
        {
            get { return parentTransform; }
        }

        public void SetParent(Transform newParent)
        {
            if (parentTransform != null) {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if (newParent != null) {
                newParent.children.Add(this);
            }
        }

        public void Translate(float x, float y, float z)
        {
            m_Position = m_Position + new Vector3(x, y, z);
        }
    }

    public class RectTransform : Transform
    {
        [SerializeField]
        Vector2 m_AnchoredPosition;

        public Vector2 anchoredPosition
        {
            get { return m_AnchoredPosition; }
            set { m_AnchoredPosition = value; }
        }
    }
}
