// Stand-in for the FunctionsManager library: a function of the main menu that opens a workspace.
using System;
using Utilities.MVVM;

namespace FunctionsManager.Functions
{
    /// <summary>
    /// Функция главного меню, открывающая рабочую область
    /// </summary>
    public class VisualFunction
    {
        private readonly Func<IMultiViewWorkspace> createWorkspace;

        public VisualFunction(Func<IMultiViewWorkspace> createWorkspace)
        {
            this.createWorkspace = createWorkspace;
        }

        /// <summary>
        /// Имя, по которому функция указывается в меню
        /// </summary>
        public string SystemName { get; set; }

        /// <summary>
        /// Подпись кнопки
        /// </summary>
        public string Name { get; set; }

        public Uri PathToSmallPic { get; set; }

        public Uri PathToLargePic { get; set; }

        /// <summary>
        /// Тип рабочей области: открытая область этого типа активируется вместо создания новой
        /// </summary>
        public Type WorkspaceType { get; set; }

        /// <summary>
        /// Создаёт новую рабочую область функции
        /// </summary>
        public IMultiViewWorkspace CreateWorkspace()
        {
            return createWorkspace();
        }
    }
}
