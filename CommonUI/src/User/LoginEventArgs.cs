/*
 * Event arguments carrying a GdUser; the parameterless constructor leaves user null until it is
 * set.
 */
using System;
using CommonUI.Model;

namespace CommonUI.User
{
    public class LoginEventArgs : EventArgs
    {
        public GdUser user { get; set; }

        public LoginEventArgs() { }

        public LoginEventArgs(GdUser u)
        {
            this.user = u;
        }
    }
}
