/*
 * Tags a pooled object with its path, its owning PoolType and a cached flag; Return hands the
 * object back to that type.
 */
using UnityEngine;

namespace Ha
{
    public class PoolUnit : Entity
    {
        [SerializeField] string path;
        [SerializeField] PoolType type;
        [SerializeField] bool isCached;

        public bool IsCached => isCached;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Clears the stored path and type and logs a warning that names the destroyed object.
            path = null;
            type = null;
            Log.Warn("缓存" + gameObject.name + "被销毁！");
        }

        /// <summary>
        /// Call this before Return, which relies on type.
        /// </summary>
        public void Init(string path, PoolType type)
        {
            this.path = path;
            this.type = type;
        }

        public void Return()
        {
            type.PutInPool(this);
        }

        public void SetState(bool isCached)
        {
            this.isCached = isCached;
        }
    }
}
