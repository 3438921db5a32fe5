/*
 * Holds a user record as the login code deserializes it from JSON, with FriendlyName choosing a
 * display name.
 */
namespace Veldavio.Entity
{
    public class AuthUser
    {
        public string userId { get; set; }
        public string username { get; set; }
        public string password { get; set; }
        public int role { get; set; }
        public string rolename { get; set; }
        public int rights { get; set; }
        public string memo { get; set; }
        public string email { get; set; }
        public string nickname { get; set; }

        public string FriendlyName()
        {
            // Falls through nickname, username, email and userId, taking the first that is neither
            // null nor empty; e.g. an empty nickname and username "abc" yields "abc".
            if (nickname != null && nickname != "") return nickname;
            if (username != null && username != "") return username;
            if (email!=null && email != "") return email;
            if (userId!=null && userId != "") return userId;
            return "";
        }
    }
}
