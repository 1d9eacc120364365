// Stand-in for the Unity engine: objects, components, transforms and the script base classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        internal bool _destroyed;
        public virtual string name { get; set; }

        static bool isNull(Object o) => o is null || o._destroyed;
        public static bool operator ==(Object a, Object b) => isNull(a) ? isNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other && this == other;
        public override int GetHashCode() => base.GetHashCode();

        public static GameObject Instantiate(GameObject original) => Engine.instantiate(original);

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) => Engine.destroyQueue.Add((GameObject)obj);

        public static T FindObjectOfType<T>() => Engine.liveComponents().OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        internal List<Component> _components = new List<Component>();
        internal Scene _scene;
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        public GameObject gameObject => this;

        /// <summary>While a scene is being built, a new object is one of its roots; else it belongs to no scene.</summary>
        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            _scene = SceneManager.building;
            _scene?.roots.Add(this);
        }

        public Scene scene => transform.root.gameObject._scene;
        internal bool activeChain => activeSelf && (transform.parent == null || transform.parent.gameObject.activeChain);
        public bool activeInHierarchy => !_destroyed && activeChain && scene != null && scene.isLoaded;

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            Engine.refresh(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            _components.Add(c);
            if (transform != null) Engine.refresh(this);
            return c;
        }

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => tree(includeInactive).SelectMany(g => g._components.OfType<T>()).ToArray();
        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>The object and its children depth-first, skipping inactive ones unless asked.</summary>
        internal IEnumerable<GameObject> tree(bool includeInactive = true)
        {
            if (!includeInactive && !activeChain) yield break;
            yield return this;
            foreach (Transform child in transform._children.ToList())
                foreach (GameObject g in child.gameObject.tree(includeInactive)) yield return g;
        }

        public static GameObject Find(string name) => Engine.liveObjects().FirstOrDefault(g => g.name == name);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.liveObjects().Where(g => g.CompareTag(tag)).ToArray();
    }

    public class Component : Object
    {
        internal bool _awoken, _on, _started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag => gameObject.tag;
        internal virtual bool isEnabled => true;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);

        /// <summary>A copy for Instantiate; parts that must not be shared override it.</summary>
        internal virtual Component copy()
        {
            Component c = (Component)MemberwiseClone();
            c._awoken = c._on = c._started = false;
            return c;
        }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        internal override bool isEnabled => _enabled;
        public bool enabled
        {
            get => _enabled;
            set { _enabled = value; Engine.refresh(gameObject); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.startCoroutine(this, routine);
    }

    public class Transform : Component
    {
        internal Transform _parent;
        internal List<Transform> _children = new List<Transform>();
        Vector3 _position;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation;

        /// <summary>A world position; moving a parent carries its children, so a walking pet's collider walks with it.</summary>
        public Vector3 position
        {
            get => _position;
            set
            {
                Vector3 move = value - _position;
                _position = value;
                foreach (Transform child in _children) child.position += move;
            }
        }

        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];

        /// <summary>Reparenting moves a root out of its scene's roots; positions stay as they are.</summary>
        public Transform parent
        {
            get => _parent;
            set
            {
                if (_parent != null) _parent._children.Remove(this);
                else gameObject._scene?.roots.Remove(gameObject);
                _parent = value;
                _parent?._children.Add(this);
                // Setting the parent to null leaves the object in no scene, so it is never active
                // in hierarchy; in Unity it stays a root of its scene.
                gameObject._scene = null;
                Engine.refresh(gameObject);
            }
        }

        /// <summary>A path such as "A/B", inactive children included.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t._children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
    }
}
