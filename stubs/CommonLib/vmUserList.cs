// Stand-in for the CommonLib library: the list of the users of one system (add, edit, remove).
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using DataAccess.Entities;
using DataAccess.Enums;
using Utilities.MVVM;

namespace CommonLib
{
    /// <summary>
    /// Пользователи одной системы. Пользователь редактируется моделью TEdit в представлении TView,
    /// показанном в модальном окне; после закрытия окна список перечитывается.
    /// </summary>
    public class vmUserList<TEdit, TView> : MultiViewWorkspace<viewUserList>
        where TEdit : IUserEdit, new()
        where TView : FrameworkElement, new()
    {
        private readonly E_UserSystem system;
        private readonly ObservableCollection<User> users = new ObservableCollection<User>();

        public vmUserList(E_UserSystem system)
        {
            this.system = system;
            DisplayName = "Пользователи";
            Reload();
        }

        /// <summary>
        /// Пользователи системы
        /// </summary>
        public ObservableCollection<User> Users
        {
            get { return users; }
        }

        #region Команды

        public ObjectRelayCommand AddUserCommand
        {
            get { return new ObjectRelayCommand(o => EditUser(new User { UserSystem = system })); }
        }

        /// <summary>
        /// Изменение; параметр - выбранный пользователь
        /// </summary>
        public RelayCommand<User> EditUserCommand
        {
            get { return new RelayCommand<User>(EditUser, o => o != null); }
        }

        /// <summary>
        /// Удаление после подтверждения; параметр - выбранный пользователь
        /// </summary>
        public RelayCommand<User> RemoveUserCommand
        {
            get { return new RelayCommand<User>(OnRemoveUserExecute, o => o != null); }
        }

        #endregion

        private void OnRemoveUserExecute(User user)
        {
            if (MessageBox.Show(string.Format("Вы уверены, что хотите удалить пользователя \"{0}\"?", user.Login), "Внимание", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                user.Delete();
                Reload();
            }
        }

        /// <summary>
        /// Показывает редактор пользователя; окно закрывается, когда редактор сохранил пользователя.
        /// Несохранённые изменения отбрасываются перечитыванием списка.
        /// </summary>
        private void EditUser(User user)
        {
            TEdit edit = new TEdit();
            edit.Initialize(user);
            Window window = new Window
            {
                Title = "Пользователь",
                Content = new TView { DataContext = edit },
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current.MainWindow
            };
            EventHandler saved = (sender, e) => window.Close();
            edit.Saved += saved;
            window.ShowDialog();
            edit.Saved -= saved;
            Reload();
        }

        private void Reload()
        {
            users.Clear();
            foreach (User user in User.All().Where(o => o.UserSystem == system))
            {
                users.Add(user);
            }
        }
    }
}
