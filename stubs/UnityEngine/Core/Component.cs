// Stand-in for Unity's Component, Behaviour and MonoBehaviour (UnityEngine): lookups, enabled, coroutines and Invoke.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;
        [NonSerialized] internal bool awoken, started, enabledCalled;

        public GameObject gameObject => owner;
        /// <summary>
        /// After a destroy this still gives the owner's transform here, while Unity throws
        /// MissingReferenceException.
        /// </summary>
        public Transform transform => owner.transform;

        public override string name { get => owner.name; set => owner.name = value; }

        public string tag { get => owner.tag; set => owner.tag = value; }

        public bool CompareTag(string tag) => owner.CompareTag(tag);
        public T GetComponent<T>() => owner.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => owner.TryGetComponent(out component);
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
        public void BroadcastMessage(string methodName, object parameter) => owner.BroadcastMessage(methodName, parameter);

        /// <summary>Whether the engine treats the component as on: a Behaviour also needs enabled.</summary>
        internal virtual bool IsOn => !destroyed && owner.activeInHierarchy;
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Engine.RefreshEnabled(this);
            }
        }

        internal override bool IsOn => base.IsOn && m_Enabled;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(routine);

        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutine(Engine.FindCoroutine(routine));

        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);
    }
}
