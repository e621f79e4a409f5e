using System.Security.Cryptography;
using System.Text;
using DataAccess.Enums;

namespace DataAccess.Entities
{
    /// <summary>
    /// Пользователь программы
    /// </summary>
    public class User : ActiveRecord<User>
    {
        private string login;
        private string password;
        private string name;
        private E_UserRights rights;
        private E_UserSystem userSystem;

        #region Столбцы

        /// <summary>
        /// Имя для входа
        /// </summary>
        public string Login
        {
            get { return login; }
            set { SetValue(ref login, value, "Login"); }
        }

        /// <summary>
        /// Пароль: шестнадцатеричный хеш SHA-256 (см. HashPassword)
        /// </summary>
        public string Password
        {
            get { return password; }
            set { SetValue(ref password, value, "Password"); }
        }

        /// <summary>
        /// Имя пользователя
        /// </summary>
        public string Name
        {
            get { return name; }
            set { SetValue(ref name, value, "Name"); }
        }

        /// <summary>
        /// Права
        /// </summary>
        public E_UserRights Rights
        {
            get { return rights; }
            set { SetValue(ref rights, value, "Rights"); }
        }

        /// <summary>
        /// Система, в которой заведён пользователь
        /// </summary>
        public E_UserSystem UserSystem
        {
            get { return userSystem; }
            set { SetValue(ref userSystem, value, "UserSystem"); }
        }

        #endregion

        /// <summary>
        /// Хеш пароля для хранения и проверки: SHA-256 текста в UTF-8, шестнадцатеричными цифрами
        /// </summary>
        public static string HashPassword(string password)
        {
            using (SHA256 sha = SHA256.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in sha.ComputeHash(Encoding.UTF8.GetBytes(password == null ? "" : password)))
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }

        public override string ToString()
        {
            return Login;
        }
    }
}
