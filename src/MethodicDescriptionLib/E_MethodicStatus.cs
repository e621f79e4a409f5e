namespace MethodicDescriptionLib
{
    /// <summary>
    /// Состояние методики (хранится в Methodic.Status как целое)
    /// </summary>
    public enum E_MethodicStatus
    {
        /// <summary>В разработке</summary>
        Draft = 0,
        /// <summary>Готова к публикации</summary>
        CompleteForPublish = 1,
        /// <summary>Опубликована</summary>
        PublishingCompleted = 2
    }
}
