/*
 * Base types for keyed data tables. Each row carries id, cnname and cndesc. A table holds its rows
 * in a dictionary and in a list built from that dictionary on first read. SetDict replaces the
 * dictionary and copies each key into its row's id, so rows parsed without ids take them from
 * their keys. GetDataById logs and returns default for a null id, a missing dictionary or an
 * unknown key.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ha
{
    [System.Serializable]
    public abstract class DataBase<TKey>
    {
        public virtual TKey id { get; protected set; }
        public string cnname { get; protected set; }
        public string cndesc { get; protected set; }

        public void SetId(TKey id)
        {
            this.id = id;
        }

        public void SetCnname(string cnname)
        {
            this.cnname = cnname;
        }

        public override string ToString()
        {
            // A null name or desc prints as empty text.
            return string.Format("id={0},name={1},desc={2}", id, cnname ?? "", cndesc ?? "").Format();
        }
    }

    public abstract class TableBase<TKey, TData> where TData : DataBase<TKey>
    {
        /// <summary>
        /// Null until SetDict is given a non-null dictionary.
        /// </summary>
        protected Dictionary<TKey, TData> dict;
        /// <summary>
        /// Built once from dict on the first read of List, and AddData keeps it in step after that.
        /// </summary>
        protected List<TData> list;

        /// <summary>
        /// 获取数据字典
        /// </summary>
        public Dictionary<TKey, TData> Dict => dict;

        /// <summary>
        /// 获取数据列表
        /// </summary>
        public List<TData> List => list ?? (list = dict.Values.ToList());

        /// <summary>
        /// 通过反序列化包含数据的字典得到数据字典，用于完成加载（整体替换数据字典）
        /// </summary>
        public virtual void SetDict(Dictionary<TKey, TData> dict)
        {
            if (dict == null)
            {
                Log.Error(typeof(TData).Name + "：传入的数据字典为空，无法设置数据！");
                return;
            }
            this.dict = dict;
            foreach (TKey id in dict.Keys)
            {
                // Key "fireball" sets that row's id to "fireball".
                dict[id].SetId(id);
            }
        }

        /// <summary>
        /// 添加一个数据（注意是否字典有此数据）
        /// </summary>
        public void AddData(TData data)
        {
            // An id already in the table is ignored without a log. This reads dict directly, so
            // SetDict must have run first.
            if (dict.ContainsKey(data.id))
            {
                return;
            }

            // List is read before Dict.Add so that a lazily built list is made from dict without
            // the new row. In the other order the list would be built with the row and then get it
            // a second time.
            List.Add(data);
            Dict.Add(data.id, data);
        }

        /// <summary>
        /// 通过ID获得数据（核心方法）
        /// </summary>
        public virtual TData GetDataById(TKey id)
        {
            // For value-type keys this test is always false.
            if (id == null)
            {
                Log.Error(typeof(TData).Name + "：ID空，无法获得数据！");
                return default;
            }
            if (dict == null)
            {
                Log.Error(typeof(TData).Name + "：数据字典为空，无法获得数据！");
                return default;
            }
            if (!dict.ContainsKey(id))
            {
                Log.Warn(string.Format("{0}：没有ID为{1}的数据！", typeof(TData).Name, id));
                return default;
            }
            var data = dict[id];
            // A key stored with a null row logs an error but still returns that null.
            if (data == null)
            {
                Log.Error(string.Format("{0}的数据为空！", id));
            }
            return data;
        }

        /// <summary>
        /// 这会调用每一种数据的toString是调试的时候用的而已
        /// </summary>
        public override string ToString()
        {
            if (dict == null)
            {
                return typeof(TData).Name + "：数据字典为空，无法toString()!";
            }
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            foreach (TKey key in dict.Keys)
            {
                TData value = dict[key];
                // Each row is printed through its own ToString.
                builder.Append(string.Format("ID={0} Value={1}\r\n", key, value));
            }
            return builder.ToString();
        }
    }
}
