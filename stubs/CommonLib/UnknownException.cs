// Stand-in for the CommonLib library: an unexpected error, logged and shown to the user when it is created.
using System;
using System.Windows;
using Utilities;

namespace CommonLib
{
    /// <summary>
    /// Непредвиденная ошибка. Конструктор записывает её в журнал и показывает пользователю
    /// </summary>
    public class UnknownException : Exception
    {
        public UnknownException(Exception innerException) : base(innerException.Message, innerException)
        {
            ApplicationLogger.Log(innerException);
            MessageBox.Show(innerException.Message, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
