/*
 * Loads the skill table into a static property. The resource path comes from the table's class
 * name, and the rows are parsed from JSON into a string-keyed dictionary handed to the table.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ha
{
    /// <summary>
    /// 数据表管理
    /// </summary>
    public class TableMgr
    {
        public static SkillTable skill { get; private set; }

        public static void LoadTables()
        {
            skill = LoadTable<SkillTable, SkillData>();
            Log.Info("所有数据表加载完毕！");
        }

        private static TTable LoadTable<TTable, TData>() where TTable : TableBase<string, TData>, new() where TData : DataBase<string>
        {
            // SkillTable becomes "skill", so the asset loaded is Datas/skill.
            string tableName = typeof(TTable).Name.Replace("Table", "").ToLower();
            string tablePath = "Datas/" + tableName;
            Log.Info("加载" + tableName + "数据表！");
            TextAsset textAsset = Asset.Load<TextAsset>(tablePath);
            if (textAsset == null)
            {
                Debug.LogError("找不到" + tableName.Format() + "数据表！");
                // Gives null, so skill stays null when the asset is missing.
                return default;
            }
            //用json字符串反序列化得到包含数据的字典
            Dictionary<string, TData> dictBySerialize = textAsset.text.FromJson<Dictionary<string, TData>>();
            TTable result = new TTable();
            // If parsing yields null, SetDict logs it and the table is left without a dictionary.
            result.SetDict(dictBySerialize);
            return result;
        }
    }
}
