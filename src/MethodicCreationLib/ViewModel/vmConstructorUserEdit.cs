/*
 * Edits one Constructor user. Initialize sets the user, the view binds to User and RightsValues
 * and pushes Password from code-behind, and SaveCommand checks the login for duplicates, hashes
 * any new password, saves the user and raises Saved.
 */
using System;
using CommonLib;
using DataAccess.Entities;
using DataAccess.Enums;
using Utilities.MVVM;

namespace MethodicCreationLib.ViewModel
{
    /// <summary>
    /// Редактирование пользователя программы разработки методик
    /// </summary>
    public class vmConstructorUserEdit : ViewModelBase, IUserEdit
    {
        private User user;
        private string password;

        /// <summary>
        /// Raised only after user.Save() returns without an exception.
        /// </summary>
        public event EventHandler Saved;

        public void Initialize(User user)
        {
            this.user = user;
            OnPropertyChanged("User");
        }

        public User User
        {
            get { return user; }
        }

        /// <summary>
        /// Новый пароль; пустой - пароль не меняется
        /// </summary>
        public string Password
        {
            get { return password; }
            // Raises no change notification, because the value is read only when saving.
            set { password = value; }
        }

        public Array RightsValues
        {
            get { return Enum.GetValues(typeof(E_UserRights)); }
        }

        public ObjectRelayCommand SaveCommand
        {
            // A new command is built on every get. Save is enabled for a user with a login, and a
            // new user (Id 0) also needs a non-empty password. For example, Id 0 with a login but
            // an empty password leaves Save disabled.
            get { return new ObjectRelayCommand(OnSaveExecute, o => user != null && !String.IsNullOrEmpty(user.Login) && (user.Id != 0 || !String.IsNullOrEmpty(password))); }
        }

        private void OnSaveExecute(object obj)
        {
            try
            {
                // Logins must be unique among Constructor users. The user's own record is
                // excluded, so re-saving an unchanged login passes.
                if (User.Exists(o => o.Login == user.Login && o.UserSystem == E_UserSystem.Constructor && o.Id != user.Id))
                {
                    System.Windows.MessageBox.Show(String.Format("Пользователь с логином \"{0}\" уже существует.", user.Login), "Внимание");
                    return;
                }
                // Only a typed password replaces the stored hash; an empty one leaves
                // user.Password as it was.
                if (!String.IsNullOrEmpty(password))
                {
                    user.Password = User.HashPassword(password);
                }
                user.Save();
                if (Saved != null)
                {
                    Saved(this, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                // Failures from the duplicate check or from Save are handed to UnknownException,
                // and Saved is not raised.
                new UnknownException(ex);
            }
        }
    }
}
