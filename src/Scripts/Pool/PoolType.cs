/*
 * Keeps a stack of inactive instances of one prefab loaded by name and creates new instances when
 * the stack runs out. Init must run first because it creates the stack and loads the prefab. Get
 * pops an instance and shows it under a given parent, while PutInPool hides an instance and
 * parents it back under this object.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Ha
{
    public class PoolType : Entity
    {
        [SerializeField] Stack<PoolUnit> stack;
        [SerializeField] string name;
        [SerializeField] GameObject prefab;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Only units still in the stack are destroyed here; units handed out by Get are not
            // touched.
            while (stack.Count > 0)
            {
                stack.Pop().Destroy();
            }

            stack = null;
            name = null;
            prefab = null;
        }

        public async Task<PoolType> Init(string name)
        {
            stack = new Stack<PoolUnit>();
            this.name = name;
            prefab = await AssetMgr.Ins.LoadAssetAsync<GameObject>(name);
            // A missing prefab is only logged, and the pool is still returned.
            if (prefab == null)
            {
                Log.Error("缓存[" + name + "]不存在！");
            }

            return this;
        }

        public void Preload(int count)
        {
            // Tops the stack up to count: with count 5 and 2 cached, three are added, and a count
            // not above the current size adds nothing.
            int gap = count - stack.Count;
            for (int i = 0; i < gap; i++)
            {
                Add();
            }
        }

        public PoolUnit Get(Transform root)
        {
            if (stack.Count == 0)
            {
                Add();
            }

            return GetFromPool(root);
        }

        void Add()
        {
            GameObject go = Asset.Instantiate(prefab);
            PoolUnit unit = go.AddComponent<PoolUnit>();
            unit.Init(name, this);
            PutInPool(unit);
        }

        public void PutInPool(PoolUnit unit)
        {
            if (unit.IsCached)
            {
                Log.Error(name + "已经是缓存状态！");
            }

            stack.Push(unit);
            unit.Show(false);
            unit.SetState(true);
            unit.transform.SetParentReset(transform);
        }

        PoolUnit GetFromPool(Transform root)
        {
            PoolUnit unit = stack.Pop();
            if (!unit.IsCached)
            {
                Log.Error(name + "已经是不是缓存状态！");
            }

            unit.Show(true);
            unit.SetState(false);
            unit.transform.SetParentReset(root);
            return unit;
        }
    }
}
