// Stand-in for the CommonLib library: the arguments of a successful sign-in.
using System;
using DataAccess.Entities;

namespace CommonLib
{
    /// <summary>
    /// Аргументы события успешного входа в систему
    /// </summary>
    public class LoginSucceedEventArgs : EventArgs
    {
        private readonly User loginUser;

        public LoginSucceedEventArgs(User loginUser)
        {
            this.loginUser = loginUser;
        }

        /// <summary>
        /// Вошедший пользователь
        /// </summary>
        public User LoginUser
        {
            get { return loginUser; }
        }
    }
}
