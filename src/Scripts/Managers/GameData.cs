namespace Ha
{
    /// <summary>
    /// 玩家存档数据
    /// </summary>
    public class GameData
    {
    }
}
