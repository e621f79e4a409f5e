// Stand-in for the CommonLib library: the sign-in view model (login and password checked against the
// users of one system).
using System;
using System.Windows.Controls;
using DataAccess.Entities;
using DataAccess.Enums;
using Utilities.MVVM;

namespace CommonLib
{
    /// <summary>
    /// Вход в систему: имя и пароль проверяются по пользователям заданной системы
    /// </summary>
    public class vmLogin : ViewModelBase
    {
        private readonly E_UserSystem system;
        private string login;
        private string errorText;

        public event EventHandler<LoginSucceedEventArgs> LoginSucceed;
        public event EventHandler RequestClose;

        /// <summary>
        /// Представление получает модель как DataContext; имя для входа заполняется последним вошедшим
        /// </summary>
        public vmLogin(viewLogin view, E_UserSystem system, string lastLogin)
        {
            this.system = system;
            login = lastLogin;
            view.DataContext = this;
        }

        public string DisplayName
        {
            get { return "Вход в систему"; }
        }

        /// <summary>
        /// Имя для входа
        /// </summary>
        public string Login
        {
            get { return login; }
            set
            {
                login = value;
                OnPropertyChanged("Login");
            }
        }

        /// <summary>
        /// Текст ошибки входа (пусто, если ошибки нет)
        /// </summary>
        public string ErrorText
        {
            get { return errorText; }
            private set
            {
                errorText = value;
                OnPropertyChanged("ErrorText");
            }
        }

        /// <summary>
        /// Вход; параметр - поле пароля (PasswordBox)
        /// </summary>
        public ObjectRelayCommand LoginCommand
        {
            get { return new ObjectRelayCommand(OnLoginExecute, o => !string.IsNullOrEmpty(Login)); }
        }

        public ObjectRelayCommand CancelCommand
        {
            get { return new ObjectRelayCommand(o => OnRequestClose()); }
        }

        private void OnLoginExecute(object passwordBox)
        {
            PasswordBox box = passwordBox as PasswordBox;
            string hash = User.HashPassword(box != null ? box.Password : "");
            string userLogin = Login;
            User user;
            try
            {
                user = User.SingleOrDefault(o => o.UserSystem == system && o.Login == userLogin && o.Password == hash);
            }
            catch (Exception ex)
            {
                ErrorText = string.Format("Ошибка при обращении к базе данных: {0}", ex.Message);
                return;
            }
            if (user == null)
            {
                ErrorText = "Неверное имя пользователя или пароль";
                return;
            }
            ErrorText = "";
            EventHandler<LoginSucceedEventArgs> handler = LoginSucceed;
            if (handler != null)
            {
                handler(this, new LoginSucceedEventArgs(user));
            }
            OnRequestClose();
        }

        private void OnRequestClose()
        {
            EventHandler handler = RequestClose;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
