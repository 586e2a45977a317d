/*
 * Holds the player's GameData in memory and writes it to game.json under DataFile, a path built on
 * first read. Init logs that path and then loads; Save writes the current data, and application
 * quit saves as well.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

namespace Ha
{
    public class StorageMgr : Entity
    {
        /// <summary>
        /// 单例
        /// </summary>
        public static new StorageMgr Ins => Singleton<StorageMgr>.Ins;

        /// <summary>
        /// 玩家数据
        /// </summary>
        private GameData data;

        /// <summary>
        /// 玩家数据
        /// </summary>
        public GameData Data => data;

        /// <summary>
        /// 路径
        /// </summary>
        private string dataPath;

        /// <summary>
        /// 路径
        /// </summary>
        public string DataPath => dataPath ?? (dataPath = Tool.ToPath("DataFile", "game.json"));

        /// <summary>
        /// 音频混合器
        /// </summary>
        private AudioMixer audioMixer;

        /// <summary>
        /// 音频混合器
        /// </summary>
        public AudioMixer AudioMixer => audioMixer;

        public void LoadAudioMixer()
        {
        }

        private void OnApplicationQuit()
        {
            Save();
        }

        /// <summary>
        /// Data stays null until this or Load has run, so call it before reading Data.
        /// </summary>
        public void Init()
        {
            Log.Info("Storage file path = " + DataPath);
            Load();
        }

        public void Load()
        {
            try
            {
                data = Tool.LoadFile<GameData>(DataPath);
            }
            catch (Exception e)
            {
                Log.Error(String.Format("Load storage file err：{0}", e));
                // When loading throws, defaults are used and written back at once, so the next
                // load reads a fresh file.
                data = new GameData();
                Save();
            }

            // 兜底，反序列化失败或文件为空
            if (data == null)
            {
                data = new GameData();
            }
        }

        public void Save()
        {
            Tool.SaveFile<GameData>(data, DataPath);
        }
    }
}
