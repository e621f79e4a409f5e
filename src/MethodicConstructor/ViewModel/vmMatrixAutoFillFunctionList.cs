/*
 * Lists the matrix auto-fill algorithms and controls their removal. A removal goes ahead only if
 * the base check passes and no matrix result column refers to any selected function. Each function
 * is then deleted together with its enumeration value links.
 */
using System.Collections.Generic;
using System.Windows;
using DataAccess.Entities;
using MethodicConstructor.View;
using MethodicCreationLib.BaseViewModels;

namespace MethodicConstructor.ViewModel
{
    /// <summary>
    /// Список алгоритмов автоматического заполнения матриц
    /// </summary>
    public class vmMatrixAutoFillFunctionList : vmRecordList<MatrixAutoFillFunction, viewMatrixAutoFillFunctionList, vmMatrixAutoFillFunctionEdit, viewMatrixAutoFillFunctionEdit>
    {
        /// <summary>
        /// Конструктор списка алгоритмов автоматического заполнения матриц
        /// </summary>
        public vmMatrixAutoFillFunctionList()
        {
            DisplayName = "Алгоритмы автоматического заполнения матриц";
            RecordName = "Алгоритм автоматического заполнения матриц";
        }

        /// <summary>
        /// The base check runs first, and the usage scan runs only if it passes.
        /// </summary>
        protected override bool CheckBeforeRemove(List<MatrixAutoFillFunction> recordsToRemove)
        {
            bool retVal = base.CheckBeforeRemove(recordsToRemove);

            if (retVal)
            {
                // Проверка, что функции не используются методиками
                foreach (MatrixAutoFillFunction recordToRemove in recordsToRemove)
                {
                    // Looks up a result column whose IdMatrixAutoFill matches, the same link a
                    // result column sets when a function is selected.
                    MatrixResultColumn resultColumn = MatrixResultColumn.SingleOrDefault(o => o.IdMatrixAutoFill == recordToRemove.Id);
                    if (resultColumn != null)
                    {
                        // The methodic name is reached through the column's matrix, and the first
                        // referenced function cancels the whole batch.
                        MessageBox.Show(string.Format("Функция \"{0}\" не может быть удалена потому, что она используется методикой \"{1}\". Чтобы удалить данную функцию, удалите сначала все методики, использующие её.", recordToRemove.Name, resultColumn.Matrix.Methodic.Name1), "Внимание");
                        return false;
                    }
                }
            }
            return retVal;
        }

        protected override void RemoveRecords(List<MatrixAutoFillFunction> recordsToRemove)
        {
            foreach (MatrixAutoFillFunction recordToRemove in recordsToRemove)
            {
                // Удаляем связанные значения перечисления
                MatrixAutoFillEnumValue.Delete(o => o.IdMatrixAutoFillFunction == recordToRemove.Id);

                // The function record is deleted only after its enumeration value links, which
                // result columns read to build their value dictionaries.
                recordToRemove.Delete();
            }
        }
    }
}
