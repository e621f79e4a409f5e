// Stand-in for the CommonLib library: an error of the program's own making (wrong arguments and the like).
using System;

namespace CommonLib
{
    /// <summary>
    /// Ошибка программы
    /// </summary>
    public class SystemException : Exception
    {
        public SystemException(string message) : base(message)
        {
        }
    }
}
