// Stand-in for UnityEngine.GameObject, Component, Behaviour and MonoBehaviour: the component list,
// activation with Awake/OnEnable/OnDisable, GetComponent, Find, SendMessage, Invoke and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool activeSelfField = true;
        [NonSerialized] internal Engine.SceneRef sceneRef;
        [NonSerialized] public readonly Transform transform;

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool detached)
        {
            this.name = name;
            // Every GameObject gets a RectTransform here, so code that looks for one always finds
            // it; Unity gives a plain Transform to an object made with new GameObject(name).
            transform = new RectTransform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.Register(this);
            if (!detached) MoveToScene(Engine.CreationSceneRef);
        }

        public Scene scene { get { return new Scene(sceneRef); } }

        public bool activeSelf { get { return activeSelfField; } }

        public bool activeInHierarchy
        {
            get { return activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal bool IsPrefab { get { return sceneRef == null; } }

        internal void MoveToScene(Engine.SceneRef scene)
        {
            sceneRef = scene;
            foreach (Transform child in transform) child.gameObject.MoveToScene(scene);
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            if (IsPrefab || was == activeInHierarchy) return;
            if (value) Engine.WakeTree(this);
            else Engine.DisableTree(this);
        }

        public T AddComponent<T>() where T : Component
        {
            var c = AddComponentInternal(typeof(T));
            if (activeInHierarchy && !IsPrefab) Engine.Wake(c);
            return (T)c;
        }

        internal Component AddComponentInternal(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponentInternal(r.type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }

        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var first = name.Split('/')[0];
                foreach (var root in Engine.Roots().Where(g => g.name == first))
                {
                    var t = root.transform.Find(name.Substring(first.Length + 1));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Engine.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in components.ToList())
                if (!c.destroyed && c is MonoBehaviour) Engine.CallByName(c, methodName, value);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject gameObjectField;

        public GameObject gameObject { get { return gameObjectField; } internal set { gameObjectField = value; } }

        public Transform transform { get { return gameObjectField.transform; } }

        public override string name { get { return gameObjectField.name; } set { gameObjectField.name = value; } }

        public T GetComponent<T>() { return gameObjectField.GetComponent<T>(); }

        public T[] GetComponents<T>() { return gameObjectField.GetComponents<T>(); }

        public T GetComponentInChildren<T>()
        {
            var own = gameObjectField.GetComponent<T>();
            if (own != null && !own.Equals(null)) return own;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeInHierarchy) continue;
                var found = child.GetComponentInChildren<T>();
                if (found != null && !found.Equals(null)) return found;
            }
            return default(T);
        }
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool enabledField = true;
        [NonSerialized] internal bool awoken, started, onEnabled;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (gameObject.IsPrefab || !gameObject.activeInHierarchy) return;
                if (value) Engine.Wake(this);
                else Engine.Disable(this);
            }
        }

        public bool isActiveAndEnabled { get { return enabledField && gameObject.activeInHierarchy && !destroyed; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }

        public void CancelInvoke(string methodName) { Engine.CancelInvokes(this, methodName); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Nothing checks activeInHierarchy, so the routine is queued and run to its first
            // yield even on an inactive GameObject; Unity logs an error there and starts nothing.
            var r = new Engine.Routine { owner = this, stack = new Stack<IEnumerator>() };
            r.stack.Push(routine);
            Engine.AddRoutine(r);
            Engine.Step(r);
            return new Coroutine { routine = r };
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Engine.FindMethod(GetType(), methodName).Invoke(this, null));
        }
    }

    public sealed class Coroutine : YieldInstruction { internal Engine.Routine routine; }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
