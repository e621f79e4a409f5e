/*
 * Rebuilds the structure of a sample phenotype matrix, reusing the reagent matrix editor and
 * replacing only its structure update step. The matrix description and the editor's column, record
 * and user-change collections are emptied. Clause columns are regenerated from each source
 * description, then result columns are added, and the flag that blocks each result column's Update
 * command is cleared.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using MethodicDescriptionLib;
using DataAccess.Entities;
using CommonLib;

namespace MethodicConstructor.ViewModel.MatrixEdit
{
    /// <summary>
    /// Редактрование матриц фенотипов образца
    /// </summary>
    public class vmSampleMatrixEdit : vmReagentMatrixEdit
    {
        /// <summary>
        /// Конструктор матрицы образца
        /// </summary>
        /// <param name="matrix">Матрица</param>
        /// <param name="methodic">Методика</param>
        /// <param name="biomaterialTestsForChoose">Исследования в методике</param>
        public vmSampleMatrixEdit(ResultInterpretationMatrixDescription matrix, MethodicDescription methodic, ObservableCollection<MatrixBiomaterialTestDescription> biomaterialTestsForChoose)
            :base(matrix, methodic, biomaterialTestsForChoose)
        {
        }

        protected override void OnUpdateStructureExecute(object obj)
        {
            try
            {
                ControlLibrary.Popups.ProgressBarDialog.Show();
                matrix.ClauseColumns.Clear();
                matrix.ResultColumns.Clear();
                matrix.Records.Clear();
                userChangedRecords.Clear();
                matrixClauseColumns.Clear();
                matrixResultColumns.Clear();
                matrixRecords.Clear();
                // The counter passes by ref through every AddSrcColumns call, so clause columns of
                // later sources are numbered after those of earlier ones.
                Int32 columnIndex = 0;
                foreach (ResultIntepretationMatrixSourceDescription srcDsc in matrix.SourceData)
                {
                    AddSrcColumns(srcDsc, ref columnIndex);
                }
                // Result columns get their own numbering, starting again from zero.
                columnIndex = 0;
                this.AddResultColumns(null, ref columnIndex);
                // Once this flag is false, a result column's Update command can be enabled,
                // provided it has a loaded fill function and the matrix has records.
                IsNeedUpdateStructure = false;
                OnPropertyChanged("Matrix");
            }
            catch (Exception ex)
            {
                ControlLibrary.Popups.ProgressBarDialog.Hide();
                new UnknownException(ex);
            }
            ControlLibrary.Popups.ProgressBarDialog.Hide();
        }
    }
}
