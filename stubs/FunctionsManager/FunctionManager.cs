// Stand-in for the FunctionsManager library: the registry of the functions the main menu can show.
using System.Collections.Generic;
using FunctionsManager.Functions;

namespace FunctionsManager
{
    /// <summary>
    /// Зарегистрированные функции приложения
    /// </summary>
    public static class FunctionManager
    {
        private static readonly Dictionary<string, VisualFunction> functions = new Dictionary<string, VisualFunction>();

        /// <summary>
        /// Регистрирует функцию под её SystemName (повторная регистрация заменяет прежнюю)
        /// </summary>
        public static void Register(VisualFunction function)
        {
            functions[function.SystemName] = function;
        }

        /// <summary>
        /// Функция с заданным SystemName, null если она не зарегистрирована
        /// </summary>
        public static VisualFunction GetFunction(string systemName)
        {
            VisualFunction function;
            return functions.TryGetValue(systemName, out function) ? function : null;
        }
    }
}
