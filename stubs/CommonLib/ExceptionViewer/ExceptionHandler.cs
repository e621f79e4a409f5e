// Stand-in for the CommonLib library: the handler of errors nobody caught on the interface thread.
using System.Windows.Threading;

namespace CommonLib.ExceptionViewer
{
    /// <summary>
    /// Обработка неперехваченных ошибок
    /// </summary>
    public static class ExceptionHandler
    {
        /// <summary>
        /// Записывает ошибку в журнал, показывает её и не даёт программе завершиться
        /// </summary>
        public static void CatchUnhandledExceptions(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            new UnknownException(e.Exception);
            e.Handled = true;
        }
    }
}
