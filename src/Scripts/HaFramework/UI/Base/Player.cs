/*
 * Plain data holders: a player carrying a user record with a string id.
 */
namespace Ha
{
    /// <summary>
    /// 玩家
    /// </summary>
    public class Player
    {
        public User user;
    }

    public class User
    {
        public string userId;
    }
}
