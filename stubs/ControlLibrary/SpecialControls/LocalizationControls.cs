// Stand-in for the ControlLibrary library: the language the two-language controls show.
namespace ControlLibrary.SpecialControls
{
    /// <summary>
    /// Общие настройки двуязычных элементов управления
    /// </summary>
    public static class LocalizationControls
    {
        private static E_VisibleLanguage mainLanguage = E_VisibleLanguage.Language1;

        /// <summary>
        /// Основной язык интерфейса
        /// </summary>
        public static E_VisibleLanguage MainLanguage
        {
            get { return mainLanguage; }
            set { mainLanguage = value; }
        }
    }
}
