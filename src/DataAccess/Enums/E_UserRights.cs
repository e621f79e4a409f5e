namespace DataAccess.Enums
{
    /// <summary>
    /// Права пользователя (хранятся в базе как int)
    /// </summary>
    public enum E_UserRights : int
    {
        // Администратор: все функции, включая пользователей и настройки
        Administrator = 0,

        // Разработчик методик
        Developer = 1
    }
}
