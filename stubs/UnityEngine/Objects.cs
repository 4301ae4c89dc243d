// Stand-in for the Unity engine (not rebuilt): objects, components, the transform tree and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal string objName = "";
        internal bool destroyed;

        public string name
        {
            get => this is Component c ? c.gameObject.objName : objName;
            set { if (this is Component c) c.gameObject.objName = value; else objName = value; }
        }

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Engine.Clone(original, true, position, rotation);

        public static void Destroy(Object obj) { if (!IsNull(obj)) Engine.toDestroy.Add(obj); }
        /// <summary>
        /// Any target gets the keep flag here, with no check that its GameObject is a root, unlike
        /// Unity, which applies DontDestroyOnLoad only to root GameObjects and warns otherwise.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { (target as GameObject ?? (target as Component)?.gameObject).keep = true; }

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true, keep;
        public Transform transform { get; }

        public GameObject(string name)
        {
            objName = name;
            transform = (Transform)Attach(new Transform());
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            // Deactivating here only stops coroutines and calls no OnDisable, unlike Unity, which
            // calls OnDisable on each active behaviour in the hierarchy.
            if (value) Engine.AwakeTree(this);
            else foreach (var b in GetComponentsInChildren<MonoBehaviour>(true)) b.StopAllCoroutines();
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b) { Engine.behaviours.Add(b); Engine.TryAwake(b); }
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)Attach((Component)Activator.CreateInstance(typeof(T), true));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            void Walk(Transform t)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) return;
                list.AddRange(t.gameObject.components.OfType<T>());
                foreach (Transform c in t) Walk(c);
            }
            Walk(transform);
            return list.ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        /// <summary>
        /// Setting enabled here only stores the flag, unlike Unity, which also calls OnEnable or
        /// OnDisable on the behaviour when the value changes.
        /// </summary>
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        internal bool isActiveAndEnabled => m_Enabled && !destroyed && gameObject.activeInHierarchy;
    }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
        internal Transform m_Parent;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public int childCount => children.Count;
        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException in this stub, unlike
        /// Unity, which throws a UnityException for a child out of bounds.
        /// </summary>
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        internal Vector3 lossyScale => m_Parent is null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

        public Vector3 position
        {
            get => m_Parent is null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = m_Parent is null ? value : m_Parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => m_Parent is null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set
            {
                // Unity keeps a zero quaternion (new Quaternion(), as CrumbShooterLevel instantiates with) as no turn
                if (value.x == 0 && value.y == 0 && value.z == 0 && value.w == 0) value = Quaternion.identity;
                m_LocalRotation = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
            }
        }

        /// <summary>
        /// eulerAngles is read-only in this stub, unlike Unity, where setting it also sets the
        /// rotation.
        /// </summary>
        public Vector3 eulerAngles => rotation.eulerAngles;

        public Transform parent
        {
            get => m_Parent;
            set
            {
                Vector3 p = position, s = lossyScale;
                Quaternion r = rotation;
                SetParent(value);
                position = p;
                rotation = r;
                m_LocalScale = m_Parent is null ? s : Divide(s, m_Parent.lossyScale);
            }
        }

        internal void SetParent(Transform value)
        {
            m_Parent?.children.Remove(this);
            m_Parent = value;
            m_Parent?.children.Add(this);
        }

        internal Vector3 TransformPoint(Vector3 p)
        {
            var q = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return m_Parent is null ? q : m_Parent.TransformPoint(q);
        }

        internal Vector3 InverseTransformPoint(Vector3 w)
        {
            var q = m_Parent is null ? w : m_Parent.InverseTransformPoint(w);
            return Divide(Quaternion.Inverse(m_LocalRotation) * (q - m_LocalPosition), m_LocalScale);
        }

        static Vector3 Divide(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        public void Rotate(Vector3 eulers) { m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers); }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t is null) return null;
            }
            return t;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double resumeAt;
        internal long frame = -1;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            Engine.routines.Add(c);
            Engine.Advance(c);
            return c;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in Engine.routines.Where(c => c.owner == (object)this)) c.done = true;
        }

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Engine.now + time, rate = repeatRate });

        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.owner == (object)this);

        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName);
    }
}
