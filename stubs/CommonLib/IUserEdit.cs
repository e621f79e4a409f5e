// Stand-in for the CommonLib library: what the user list needs of the view model that edits one user.
using System;
using DataAccess.Entities;

namespace CommonLib
{
    /// <summary>
    /// Редактор одного пользователя для списка пользователей
    /// </summary>
    public interface IUserEdit
    {
        /// <summary>
        /// Задаёт редактируемого пользователя (новый - с Id = 0)
        /// </summary>
        void Initialize(User user);

        /// <summary>
        /// Пользователь сохранён
        /// </summary>
        event EventHandler Saved;
    }
}
