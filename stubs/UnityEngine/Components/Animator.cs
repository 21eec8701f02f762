// Stand-in for Unity's Animator (UnityEngine): keeps its parameters by hash so the host can read them; no animation runs.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum HumanBodyBones
    {
        Hips,
        Head
    }

    public class Animator : Behaviour
    {
        private static readonly Dictionary<string, int> hashes = new Dictionary<string, int>();
        private readonly Dictionary<int, object> parameters = new Dictionary<int, object>();

        /// <summary>The head bone of a humanoid rig; a rig without one is not human.</summary>
        public Transform head;

        public bool isHuman => head != null;

        public Transform GetBoneTransform(HumanBodyBones bone) => bone == HumanBodyBones.Head ? head : null;

        public static int StringToHash(string name)
        {
            if (!hashes.TryGetValue(name, out int hash))
            {
                hash = hashes.Count + 1;
                hashes[name] = hash;
            }
            return hash;
        }

        public void SetBool(int id, bool value) => parameters[id] = value;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetFloat(int id, float value) => parameters[id] = value;
        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);

        public bool GetBool(string name) => parameters.TryGetValue(StringToHash(name), out object v) && (bool)v;
        public float GetFloat(string name) => parameters.TryGetValue(StringToHash(name), out object v) ? (float)v : 0f;
    }
}
