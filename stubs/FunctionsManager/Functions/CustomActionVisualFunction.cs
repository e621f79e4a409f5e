// Stand-in for the FunctionsManager library: a function of the main menu that runs an action.
using System;

namespace FunctionsManager.Functions
{
    /// <summary>
    /// Функция главного меню, выполняющая действие вместо открытия рабочей области
    /// </summary>
    public class CustomActionVisualFunction : VisualFunction
    {
        private readonly Action action;

        public CustomActionVisualFunction(Action action) : base(null)
        {
            this.action = action;
        }

        /// <summary>
        /// Выполняет действие функции
        /// </summary>
        public void Run()
        {
            action();
        }
    }
}
