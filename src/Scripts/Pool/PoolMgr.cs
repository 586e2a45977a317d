/*
 * Keeps one PoolType per name, each created as a child of this object, and hands out units from
 * it. Preload and Get both go through AddType, which creates and initialises a type the first time
 * its name is asked for. Return sends an object back to its own type, or destroys it when it has
 * no PoolUnit.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Ha
{
    public class PoolMgr : Entity
    {
        public static new PoolMgr Ins => Singleton<PoolMgr>.Ins;

        private Dictionary<string, PoolType> dict = new Dictionary<string, PoolType>();

        public async Task<PoolType> Preload(string name, int count = 1)
        {
            PoolType poolType = await AddType(name);
            poolType.Preload(count);
            return poolType;
        }

        public async Task<T> Get<T>(string name, Transform root = null)
        {
            PoolUnit poolUnit = await Get(name, root);
            // Unity's GetComponent returns null when the unit has no component of type T.
            return poolUnit.GetComponent<T>();
        }

        public void Return(GameObject obj)
        {
            PoolUnit poolUnit = obj.GetComponent<PoolUnit>();
            if (poolUnit)
            {
                poolUnit.Return();
            }
            else
            {
                Object.Destroy(obj);
                Log.Error(obj.name + "不是缓存无法回收,直接销毁!");
            }
        }

        async Task<PoolUnit> Get(string name, Transform root = null)
        {
            PoolType type = await AddType(name);
            return type.Get(root);
        }

        async Task<PoolType> AddType(string name)
        {
            if (!dict.ContainsKey(name))
            {
                PoolType type = Tool.NewObjectAddCom<PoolType>(name, transform);
                // The null placeholder marks the name as being set up, so a second caller during
                // the await skips creation and waits below rather than building another type.
                dict.Add(name, null);
                await type.Init(name);
                dict[name] = type;
            }

            // Polls every millisecond until the first caller stores the initialised type.
            while (dict[name] == null)
            {
                await Task.Delay(1);
            }

            return dict[name];
        }

        void DelType(string name)
        {
            if (dict.ContainsKey(name))
            {
                dict[name].Destroy();
                dict.Remove(name);
            }
        }
    }
}
