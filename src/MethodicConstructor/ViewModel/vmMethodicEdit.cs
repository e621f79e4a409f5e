using System;
using System.Collections.Generic;
using DataAccess.Controllers;
using DataAccess.Entities;
using MethodicConstructor.View;
using MethodicDescriptionLib;
using Utilities.MVVM;

namespace MethodicConstructor.ViewModel
{
    /// <summary>
    /// Редактор методики
    /// </summary>
    public class vmMethodicEdit : MultiViewWorkspace<viewMethodicEdit>
    {
        private readonly Methodic methodic;
        private readonly MethodicDescription description;
        private readonly List<vmTestEdit> selectedTests = new List<vmTestEdit>();

        public vmMethodicEdit(Methodic methodic)
        {
            this.methodic = methodic;
            description = MethodicController.Load(methodic);
            DisplayName = String.IsNullOrEmpty(methodic.Name1) ? "Новая методика" : methodic.Name1;
        }

        #region Properties

        public Methodic Methodic
        {
            get { return methodic; }
        }

        /// <summary>
        /// Полное описание методики
        /// </summary>
        public MethodicDescription Description
        {
            get { return description; }
        }

        /// <summary>
        /// Тесты, выделенные в таблице тестов
        /// </summary>
        public List<vmTestEdit> SelectedTests
        {
            get { return selectedTests; }
        }

        #endregion
    }
}
