/*
 * Defines a string-keyed skill row whose icon is loaded from a path built from iconId, and a table
 * that gathers every row's icon.
 */
using System.Collections.Generic;

namespace Ha
{
    [System.Serializable]
    public class SkillData : DataBase<string>
    {
        public int iconId { get; private set; }
        /// <summary>
        /// Loads on each access; iconId 12 gives Textures/UI/skill/skillIcon/12.
        /// </summary>
        public UnityEngine.Sprite Icon => Asset.Load<UnityEngine.Sprite>($"Textures/UI/skill/skillIcon/{iconId}");
    }

    public class SkillTable : TableBase<string, SkillData>
    {
        public List<UnityEngine.Sprite> GetAllIcon()
        {
            List<UnityEngine.Sprite> list = new List<UnityEngine.Sprite>();
            // Icons come out in the order of List.
            foreach (SkillData item in List)
            {
                list.Add(item.Icon);
            }
            return list;
        }
    }
}
