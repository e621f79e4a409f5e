namespace DataAccess.Enums
{
    /// <summary>
    /// Система, в которой заведён пользователь (хранится в базе как int)
    /// </summary>
    public enum E_UserSystem : int
    {
        // Разработка методик
        Constructor = 0
    }
}
