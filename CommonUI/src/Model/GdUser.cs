/*
 * Plain data holder for a user's identity fields, with no logic of its own.
 */
namespace CommonUI.Model
{
    public class GdUser
    {
        public string userId { get; set; }
        public string shortName { get; set; }
        public string nickname { get; set; }
        public string oid { get; set; }
        public int role { get; set; }
        public string roken { get; set; }
        public string icon { get; set;}

        /// <summary>
        /// The success flag and message sit beside the user fields, so one object can also carry a
        /// status.
        /// </summary>
        public bool success { get; set; }
        public string message { get; set; }

    }
}
