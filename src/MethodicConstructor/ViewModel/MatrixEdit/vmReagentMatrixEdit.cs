/*
 * Edits a result-interpretation matrix for a methodic: matrix sources become clause columns, main
 * reagents paired with the matrix's biomaterial tests become result columns, and one row is built
 * for every combination of clause values. Adding, removing or retyping a source sets
 * IsNeedUpdateStructure. That flag disables the content command and enables the structure command,
 * which rebuilds all columns and leaves no rows until content is rebuilt. Rows are generated on
 * demand by index, and auto-fill functions fill their results. Only rows the user edits by hand
 * are kept in matrix.Records and userChangedRecords. On load, UpdateMatrix maps each stored row
 * back to its index so it replaces the generated one. ignoreResultValuesChanges stops bulk
 * auto-fill writes from counting as hand edits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MethodicDescriptionLib;
using System.Windows;
using CommonLib;
using System.Collections.ObjectModel;
using DataAccess.Entities;
using DataAccess.Controllers;
using Utilities.MVVM;
using ControlLibrary.Popups;
using Utilities;
using Utilities.DataVirtualization;
using DataAccess.Providers;
using CalculationLib;
using MethodicDescriptionLib.MatrixCalculation;
using CalculationLib.MatrixAutoFill;
using MethodicConstructor.View.MatrixEdit;
using DeviceDriverLib;
using DataAccess.Enums;
using Wintellect.PowerCollections;

namespace MethodicConstructor.ViewModel.MatrixEdit
{
    /// <summary>
    /// View model for one matrix. The matrix description holds the persistent columns and rows, and
    /// the observable collections below mirror them for binding.
    /// </summary>
    public class vmReagentMatrixEdit : MultiViewWorkspace<viewMatrixEdit>
    {
        #region Commands
        /// <summary>
        /// A new command object is built on every get. It can run only while a matrix is loaded.
        /// </summary>
        public ObjectRelayCommand AddSourceCommand
        {
            get
            {
                return new ObjectRelayCommand(OnAddSourceExecute, OnAddSourceCanExecute);
            }
        }
        /// <summary>
        /// The new source is added both to the view list and to the matrix description, so the two
        /// lists keep the same members.
        /// </summary>
        protected void OnAddSourceExecute(object obj)
        {
            ResultIntepretationMatrixSourceDescription srcDesc = new ResultIntepretationMatrixSourceDescription();
            vmMatrixSource newSource = new vmMatrixSource(methodic, srcDesc);
            newSource.SourceType = E_MatrixSourceType.Device;
            sourceData.Add(newSource);
            matrix.SourceData.Add(srcDesc);
            // The handlers are subscribed after SourceType is set, so setting the default type
            // does not raise the flag by itself. The flag is set explicitly below.
            srcDesc.PropertyChanged += MatrixSource_PropertyChanged;
            newSource.PropertyChanged += vmMatrixSource_PropertyChanged;
            // Clause columns no longer match the sources, so content rebuilding stays disabled
            // until the structure command runs.
            IsNeedUpdateStructure = true;
        }        
        protected bool OnAddSourceCanExecute(object obj)
        {
            return matrix != null;
        }

        public RelayCommand<vmMatrixSource> DelSourceCommand
        {
            get
            {
                return new RelayCommand<vmMatrixSource>(OnDelSourceExecute, OnDelSourceCanExecute);
            }
        }
        /// <summary>
        /// Exceptions are wrapped in UnknownException and not thrown again.
        /// </summary>
        protected void OnDelSourceExecute(vmMatrixSource source)
        {
            try
            {
                // The source is removed from both lists and both handlers are unsubscribed. A
                // removed source then no longer marks the structure as stale. The CanExecute check
                // rules out a null source.
                sourceData.Remove(source);
                matrix.SourceData.Remove(source.MatrixSource);
                source.MatrixSource.PropertyChanged -= MatrixSource_PropertyChanged;
                source.PropertyChanged -= vmMatrixSource_PropertyChanged;
                IsNeedUpdateStructure = true;
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }
        protected bool OnDelSourceCanExecute(vmMatrixSource source)
        {
            return matrix != null && source != null;
        }

        public ObjectRelayCommand UpdateContentCommand
        {
            get
            {
                return new ObjectRelayCommand(OnUpdateContentExecute, OnUpdateContentCanExecute);
            }
        }
        /// <summary>
        /// Passing null means no stored rows are reused. UpdateContent clears matrix.Records and
        /// userChangedRecords, so every hand edit is dropped and every row is regenerated from
        /// auto-fill.
        /// </summary>
        protected void OnUpdateContentExecute(object obj)
        {
            try
            {
                UpdateContent(null);
                OnPropertyChanged("Matrix");
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }
        protected bool OnUpdateContentCanExecute(object obj)
        {
            // Content can only be generated for an up-to-date structure with at least one clause
            // column and one result column.
            if (isNeedUpdateStructure || matrix == null || matrixClauseColumns.Count == 0 || matrixResultColumns.Count == 0)
            {
                return false;
            }
            return true;
        }

        public ObjectRelayCommand UpdateStructureCommand
        {
            get
            {
                return new ObjectRelayCommand(OnUpdateStructureExecute, OnUpdateStructureCanExecute);
            }
        }
        /// <summary>
        /// Rebuilds every column from the current sources and reagents. It clears all rows and hand
        /// edits in both the matrix description and the view collections. Rows are not generated
        /// here, so the matrix stays empty until UpdateContentCommand runs.
        /// </summary>
        protected virtual void OnUpdateStructureExecute(object obj)
        {
            try
            {
                ProgressBarDialog.Show();
                matrix.ClauseColumns.Clear();
                matrix.ResultColumns.Clear();
                matrix.Records.Clear();
                userChangedRecords.Clear();
                matrixClauseColumns.Clear();
                matrixResultColumns.Clear();
                matrixRecords.Clear();
                // columnIndex is passed by ref, so numbering runs on across sources. A per-channel
                // source with 4 channels takes 0–3, and a following single-column source takes 4.
                int columnIndex = 0;
                foreach (ResultIntepretationMatrixSourceDescription srcData in matrix.SourceData)
                {
                    AddSrcColumns(srcData, ref columnIndex);
                }
                // Result columns have their own index space, starting again at zero.
                columnIndex = 0;
                foreach (var reagent in methodic.Reagents)
                {
                    // Only main reagents get result columns, one per distinct test. Two main
                    // reagents and 3 distinct tests give 6 columns, indexed 0–5.
                    if (reagent.Type == E_ReagentType.Main)
                    {
                        AddResultColumns(reagent, ref columnIndex);
                    }
                }
                IsNeedUpdateStructure = false;
                OnPropertyChanged("Matrix");
            }
            catch (Exception ex)
            {
                // On failure the dialog is hidden here and again after the try block.
                ProgressBarDialog.Hide();
                new UnknownException(ex);
            }
            ProgressBarDialog.Hide();
        }
        protected bool OnUpdateStructureCanExecute(object obj)
        {
            // A rebuild is offered only when the structure is stale, there is at least one
            // biomaterial test and one source, and every source has a selected value.
            if (!isNeedUpdateStructure || matrix == null || matrix.BiomaterialTests.Count == 0 || sourceData.Count == 0)
            {
                return false;
            }
            foreach (var value in sourceData)
            {
                if (value.SelectedValue == null)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Checks each hand-edited row against the current auto-fill results. A row whose stored
        /// results all match what the auto-fill functions of every result column give now has
        /// nothing left to keep, so it is removed from matrix.Records and from userChangedRecords.
        /// </summary>
        public void CheckUserChanges()
        {
            if (matrix != null && matrix.Records != null)
            {
                List<vmMatrixRecord> recsForRemove = new List<vmMatrixRecord>();
                foreach (var record in userChangedRecords)
                {
                    // The values are built from the row's stored clause values, in their stored
                    // order, for the auto-fill functions.
                    List<SourceValue> sourceValues = MakeSourceValues(record.MatrixRecord);
                    bool needRemove = true;
                    foreach (var resColumn in matrixResultColumns)
                    {
                        if (resColumn.MatrixAutoFill != null)
                        {
                            // The enum mapping is redone for each result column, because each
                            // column's auto-fill has its own dictionary. A value whose id is found
                            // overwrites the EnumValue set for an earlier column.
                            foreach (SourceValueExt sourceValue in sourceValues)
                            {
                                if (sourceValue.EnumerableValue != null && resColumn.MatrixAutoFillValuesInvertDict.ContainsKey(sourceValue.EnumerableValue.Id))
                                {
                                    sourceValue.EnumValue = resColumn.MatrixAutoFillValuesInvertDict[sourceValue.EnumerableValue.Id];
                                }
                            }                            
                            ResultValue rv;
                            try
                            {
                                // If the function throws, the result counts as no result.
                                rv = resColumn.MatrixAutoFill.MakeValue(sourceValues, resColumn.ColumnDescription.Test.Id);
                            }
                            catch (Exception)
                            {
                                rv = null;
                            }
                            if (rv != null)
                            {
                                if (resColumn.ColumnDescription.Test.TestType == E_ValueType.Enum)
                                {
                                    // A result that has no available value to map to is no
                                    // result either, and keeps the row.
                                    if (!resColumn.MatrixAutoFillValuesDict.ContainsKey(rv.Value1))
                                    {
                                        needRemove = false;
                                        break;
                                    }
                                    // RecordResValues is indexed by the column's Index. This
                                    // relies on result column Index matching its position in
                                    // matrixResultColumns.
                                    if (record.RecordResValues[resColumn.Index].IdAvailableValue != resColumn.MatrixAutoFillValuesDict[rv.Value1])
                                    {
                                        needRemove = false;
                                        break;
                                    }
                                }
                                else
                                {
                                    if (record.RecordResValues[resColumn.Index].TestValue1 != rv.Value1 || record.RecordResValues[resColumn.Index].TestValue2 != rv.Value2)
                                    {
                                        needRemove = false;
                                        break;
                                    }
                                }
                                // The error flag and both error comments must match too. A
                                // difference in any of them keeps the row.
                                if (record.RecordResValues[resColumn.Index].IsError != (rv.ResultType == E_ResultCorrectnessType.Error) ||
                                    record.RecordResValues[resColumn.Index].ErrorComment1 != rv.ErrorComment1 || record.RecordResValues[resColumn.Index].ErrorComment2 != rv.ErrorComment2)
                                {
                                    needRemove = false;
                                    break;
                                }
                            }
                            else
                            {
                                // With no result there is nothing to compare with, so the
                                // hand-entered values keep the row.
                                needRemove = false;
                                break;
                            }
                        }
                        else
                        {
                            // A column without an auto-fill function has nothing to compare with,
                            // so its hand-entered values keep the row.
                            needRemove = false;
                            break;
                        }
                    }
                    if (needRemove)
                    {
                        recsForRemove.Add(record);
                    }
                }
                // Removal is done after the loop, because userChangedRecords cannot be changed
                // while it is being enumerated. A removed row counts as not edited again, so its
                // next hand edit stores it anew.
                foreach (var record in recsForRemove)
                {                    
                    matrix.Records.Remove(record.MatrixRecord);
                    userChangedRecords.Remove(record);
                    record.IsUserChanged = false;
                }
            }
        }
        #endregion
               
        #region private methods              
        /// <summary>
        /// Builds every row of the matrix. The clause columns act as digits of a mixed-radix
        /// number, and each row index from 0 up to their product is one combination. A row whose
        /// index is in userRecords reuses that stored description as a hand-edited row. Any other
        /// row is generated by MakeRecord.
        /// </summary>
        protected void UpdateContent(Dictionary<long, ResultInterpretationMatrixRecordDescription> userRecords)
        {
            try
            {
                // The product is kept in a long. With one enum column of 4 values, one column
                // using both thresholds and one using a single threshold, there are 4·3·2 = 24
                // rows. With no clause columns there is one row. An enum test with no available
                // values gives zero rows.
                long totalVariantsCnt = 1;
                foreach (var col in matrixClauseColumns)
                {
                    if (col.IsEnum)
                    {
                        totalVariantsCnt *= col.ColumnDescription.MatrixSource.Test.AvailableValues.Count;
                    }
                    else
                    {
                        if (col.PositiveThreasholdValue.IsUse == false && col.NegativeThreasholdValue.IsUse == false)
                        {
                            // This check returns before anything is cleared, so the rows already
                            // shown are kept.
                            MessageBox.Show(String.Format("Для значения \"{0}\" должен быть выбран хотя бы один порог.", col.Name));
                            return;
                        }
                        if (col.PositiveThreasholdValue.IsUse && col.NegativeThreasholdValue.IsUse)
                        {
                            // Both thresholds allow "+", "-" and "?". One threshold allows only
                            // "+" and "-".
                            totalVariantsCnt *= 3;
                        }
                        else
                        {
                            totalVariantsCnt *= 2;
                        }
                    }
                }
                // All rows are dropped here. Only the stored rows passed in userRecords are put
                // back.
                matrix.Records.Clear();
                userChangedRecords.Clear();
                matrixRecords.Clear();
                for (long i = 0; i < totalVariantsCnt; ++i)
                {
                    vmMatrixRecord matrixRecord;
                    if (userRecords != null && userRecords.ContainsKey(i))
                    {
                        ResultInterpretationMatrixRecordDescription record = userRecords[i];
                        // Stored values are placed by their column's Index. A value without a
                        // column is skipped, so its slot stays null.
                        ResultInterpretationMatrixClauseValueDescription[] recordClauseValues = new ResultInterpretationMatrixClauseValueDescription[matrix.ClauseColumns.Count];
                        foreach (var val in record.RecordClauseValues)
                        {
                            if (val.MatrixClauseColumn != null)
                            {
                                recordClauseValues[val.MatrixClauseColumn.Index] = val;
                            }
                        }
                        ResultInterpretationMatrixResultValueDescription[] recordResValues = new ResultInterpretationMatrixResultValueDescription[matrix.ResultColumns.Count];
                        foreach (var val in record.RecordResultValues)
                        {
                            if (val.MatrixResultColumn != null)
                            {
                                recordResValues[val.MatrixResultColumn.Index] = val;
                            }
                        }
                        // The last argument marks the row as hand-edited, matching its entry in
                        // matrix.Records and userChangedRecords.
                        matrixRecord = new vmMatrixRecord(record, recordClauseValues, recordResValues, true);
                        matrix.Records.Add(record);
                        userChangedRecords.Add(matrixRecord);
                    }
                    else
                    {
                        matrixRecord = MakeRecord(i);
                    }
                    MatrixRecords.Add(matrixRecord);
                    // Every row is subscribed, so a later hand edit of a generated row stores it.
                    matrixRecord.RecordResultValueChanged += matrixRecord_RecordResultValueChanged;
                }
                OnPropertyChanged("Matrix");
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }

        private void matrixRecord_RecordResultValueChanged(object sender, EventArgs e) //происходит, когда пользователь вручную меняет значение в результате матричного вычисления 
        {
            // Set while UpdateResultColumnContent writes computed values, so those writes do not
            // count as hand edits.
            if (ignoreResultValuesChanges)
            {
                return;
            }
            if (sender != null)
            {
                vmMatrixRecord record = sender as vmMatrixRecord;
                if (record != null)
                {
                    // Only the first edit of a row stores it. Later edits change the same
                    // description, which is already in matrix.Records.
                    if (!record.IsUserChanged)
                    {
                        matrix.Records.Add(record.MatrixRecord);
                        userChangedRecords.Add(record);
                        record.IsUserChanged = true;
                    }                  
                }
            }
        }        
        
        /// <summary>
        /// Linear lookup of a clause symbol in values: "+" is 0, "-" is 1 and "?" is 2. A string
        /// not found, including null, returns values.Length, which is 3.
        /// </summary>
        protected int IndexFromValue(string value)
        {
            int idx = 0;
            for (; idx < values.Length; ++idx)
            {
                if (value == values[idx])
                {
                    break;
                }
            }
            return idx;
        }

        /// <summary>
        /// Reverses MakeRecord's decoding. The first clause value is the least significant digit,
        /// and each column multiplies the weight by its radix. This assumes RecordClauseValues are
        /// in clause column order. Example: an enum column of 4 values at position 2, then a
        /// both-threshold column with "-", gives 2·1 + 1·4 = 6. MakeRecord(6) decodes back to the
        /// same pair.
        /// </summary>
        protected long IndexFromRecord(ResultInterpretationMatrixRecordDescription matrixRecord)
        {
            int mult = 1;
            long result = 0;
            foreach (var val in matrixRecord.RecordClauseValues)
            {
                if (val.MatrixClauseColumn.MatrixSource.Test != null && val.MatrixClauseColumn.MatrixSource.Test.TestType == E_ValueType.Enum)
                {
                    result += val.MatrixClauseColumn.MatrixSource.Test.AvailableValues.IndexOf(val.AvailableValue) * mult;
                    mult *= val.MatrixClauseColumn.MatrixSource.Test.AvailableValues.Count;
                }
                else
                {
                    // This checks whether the threshold objects exist, while UpdateContent and
                    // MakeRecord check IsUse. The column view model stores a threshold that is not
                    // in use as null, so both checks count in the same base.
                    if (val.MatrixClauseColumn.NegativeThreasholdValue != null && val.MatrixClauseColumn.PositiveThreasholdValue != null)
                    {
                        result += IndexFromValue(val.ClauseValue) * mult;
                        mult *= 3;
                    }
                    else
                    {
                        result += IndexFromValue(val.ClauseValue) * mult;
                        mult *= 2;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Loads the editor from the stored description: source view models, clause and result
        /// column view models, and rows. Stored rows are matched to their indexes so UpdateContent
        /// can put them back in place.
        /// </summary>
        protected void UpdateMatrix()
        {
            try
            {
                vmMatrixSource vmSource;
                foreach (var source in matrix.SourceData)
                {
                    vmSource = new vmMatrixSource(methodic, source);
                    // The source type comes from the first set value in the order device,
                    // parameter, test. With none set, the view model keeps its default type.
                    if (source.DeviceValue != null)
                    {
                        vmSource.SourceType = E_MatrixSourceType.Device;
                        vmSource.SelectedValue = source.DeviceValue;
                    }
                    else if (source.ResultFunctionParameter != null)
                    {
                        vmSource.SourceType = E_MatrixSourceType.Parameter;
                        vmSource.SelectedValue = source.ResultFunctionParameter;
                    }
                    else if (source.Test != null)
                    {
                        vmSource.SourceType = E_MatrixSourceType.Test;
                        vmSource.SelectedValue = source.Test;
                    }
                    sourceData.Add(vmSource);
                    // The handlers are subscribed after SourceType and SelectedValue are set, so
                    // loading does not mark the structure as stale.
                    source.PropertyChanged += MatrixSource_PropertyChanged;
                    vmSource.PropertyChanged += vmMatrixSource_PropertyChanged;
                }
                matrixClauseColumns.Clear();
                // Column view models are placed by their stored Index, so the collection follows
                // Index order and not the stored list order. Index values must be distinct and
                // within 0..Count-1.
                vmMatrixClauseColumn[] vmClauseColumns = new vmMatrixClauseColumn[matrix.ClauseColumns.Count];
                foreach (var col in matrix.ClauseColumns)
                {
                    vmClauseColumns[col.Index] = new vmMatrixClauseColumn(methodic, col);
                    vmClauseColumns[col.Index].Index = col.Index;
                }
                foreach (var col in vmClauseColumns)
                {
                    matrixClauseColumns.Add(col);
                }
                matrixResultColumns.Clear();
                vmMatrixResultColumn[] vmResultColumns = new vmMatrixResultColumn[matrix.ResultColumns.Count];
                {//чтобы быстро определить, была ли хотя бы одна ячейка с автозаполнением - используем bool
                    bool isUseAutoFill = false;
                    foreach (var col in matrix.ResultColumns)
                    {
                        // Enum tests get auto-fill functions for enum tests, and all other tests
                        // get those for string tests.
                        if (col.Test.TestType == E_ValueType.Enum)
                        {
                            vmResultColumns[col.Index] = new vmMatrixResultColumn(this, col, autoFillFunctionsForEnumTest);
                        }
                        else
                        {
                            vmResultColumns[col.Index] = new vmMatrixResultColumn(this, col, autoFillFunctionsForStringTest);   
                        }
                        vmResultColumns[col.Index].Index = col.Index;
                        if (vmResultColumns[col.Index].SelectedAutoFillFunction != null)
                        {
                            isUseAutoFill = true;
                        }
                    }
                    // Set to true when any loaded result column already has an auto-fill function
                    // selected.
                    IsUseAutoFill = isUseAutoFill;
                }
                foreach (var col in vmResultColumns)
                {
                    matrixResultColumns.Add(col);
                }
                matrixRecords.Clear();
                // Each stored row is keyed by its combination index. Two stored rows with the same
                // index make Dictionary.Add throw, and the catch below stops the load there.
                Dictionary<long, ResultInterpretationMatrixRecordDescription> userRecords = new Dictionary<long, ResultInterpretationMatrixRecordDescription>();
                foreach (var record in matrix.Records)
                {
                    userRecords.Add(IndexFromRecord(record), record);
                }
                UpdateContent(userRecords);
                OnPropertyChanged("Matrix");
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
           
        }

        /// <summary>
        /// One source value per stored clause value, in the row's stored order.
        /// </summary>
        protected List<SourceValue> MakeSourceValues(ResultInterpretationMatrixRecordDescription record)
        {
            List<SourceValue> sourceValues = new List<SourceValue>();//для использования значений столбцов-исходных данных при расчёте результатов
            foreach (var val in record.RecordClauseValues)
            {
                sourceValues.Add(MatrixCalculationUtils.MakeSourceValue(val));
            }
            return sourceValues;
        }

        /// <summary>
        /// Recomputes one result column in every row with that column's auto-fill function. It
        /// writes into the existing result-value descriptions, including rows edited by hand.
        /// Because ignoreResultValuesChanges is set, these writes do not add rows to the stored
        /// hand edits. The flag is cleared in finally, even on failure.
        /// </summary>
        public void UpdateResultColumnContent(vmMatrixResultColumn resultColumn)
        {
            try
            {
                ProgressBarDialog.Show();
                ignoreResultValuesChanges = true;
                // A column with no auto-fill function leaves every row unchanged.
                if (resultColumn.MatrixAutoFill != null)
                {
                    foreach (var record in matrixRecords)
                    {
                        // The cell is found by reference to the column description, not by index.
                        // A row with no cell for this column is skipped.
                        ResultInterpretationMatrixResultValueDescription resultValue = record.RecordResValues.FirstOrDefault(o => o.MatrixResultColumn == resultColumn.ColumnDescription);
                        if (resultValue != null)
                        {
                            List<SourceValue> sourceValues = new List<SourceValue>();
                            foreach (var val in record.RecordSrcValues)
                            {
                                SourceValue sourceValue = new SourceValue();
                                if (val.MatrixClauseColumn.MatrixSource.Test != null && val.MatrixClauseColumn.MatrixSource.Test.TestType == E_ValueType.Enum)
                                {
                                    sourceValue.StringValue = null;
                                    sourceValue.Value = null;
                                    // The enum value is set only when this column's dictionary has
                                    // the clause value's id. Otherwise it is left unset.
                                    if (val.IdAvailableValue != null)
                                    {
                                        if (resultColumn.MatrixAutoFillValuesInvertDict.ContainsKey(val.IdAvailableValue.Value))
                                        {
                                            sourceValue.EnumValue = resultColumn.MatrixAutoFillValuesInvertDict[val.IdAvailableValue.Value];
                                        }
                                    }
                                }
                                else
                                {
                                    sourceValue.EnumValue = null;
                                    sourceValue.StringValue = null;
                                    // Any symbol other than "+", "-" or "?" leaves Value unset.
                                    if (val.ClauseValue == "+")
                                    {
                                        sourceValue.Value = ThreasholdResultValue.Positive;
                                    }
                                    else if (val.ClauseValue == "-")
                                    {
                                        sourceValue.Value = ThreasholdResultValue.Negative;
                                    }
                                    else if (val.ClauseValue == "?")
                                    {
                                        sourceValue.Value = ThreasholdResultValue.Error;
                                    }
                                }
                                // The value source is picked by the first set value in the order
                                // device, test, parameter.
                                if (val.MatrixClauseColumn.MatrixSource.DeviceValue != null)
                                {
                                    sourceValue.ValueSource = E_ValueSourceType.Device;
                                    sourceValue.ValueName = val.MatrixClauseColumn.MatrixSource.DeviceValue.Designation;
                                }
                                else if (val.MatrixClauseColumn.MatrixSource.Test != null)
                                {
                                    sourceValue.ValueSource = E_ValueSourceType.Test;
                                    sourceValue.ValueName = val.MatrixClauseColumn.MatrixSource.Test.Designation;
                                }
                                else if (val.MatrixClauseColumn.MatrixSource.ResultFunctionParameter != null)
                                {
                                    sourceValue.ValueSource = E_ValueSourceType.Parameter;
                                    sourceValue.ValueName = val.MatrixClauseColumn.MatrixSource.ResultFunctionParameter.Designation;
                                }
                                if (val.MatrixClauseColumn.ReactionMix != null)
                                {
                                    sourceValue.MixName = val.MatrixClauseColumn.ReactionMix.Designation;
                                }
                                if (val.MatrixClauseColumn.Channel != null)
                                {
                                    sourceValue.ChannelName = val.MatrixClauseColumn.Channel.Name;
                                    sourceValue.IsVKO = val.MatrixClauseColumn.Channel.IsVKO;
                                    sourceValue.ChannelBinding1 = val.MatrixClauseColumn.Channel.ChannelBinding1;
                                    sourceValue.ChannelBinding2 = val.MatrixClauseColumn.Channel.ChannelBinding2;
                                    sourceValue.IdTestDetecting = val.MatrixClauseColumn.Channel.IdTest;
                                }
                                sourceValues.Add(sourceValue);
                            }
                            ResultValue rv;
                            try
                            {
                                rv = resultColumn.MatrixAutoFill.MakeValue(sourceValues, resultColumn.ColumnDescription.Test.Id);
                            }
                            catch (Exception)
                            {
                                rv = null;
                            }
                            // A null result, whether returned or from a thrown exception, leaves
                            // the cell as it was.
                            if (rv != null)
                            {
                                if (resultColumn.ColumnDescription.Test.TestType == E_ValueType.Enum)
                                {
                                    // An enum result whose Value1 is not in the column's
                                    // dictionary leaves the current available value in place. The
                                    // error fields are still updated below.
                                    if (resultColumn.MatrixAutoFillValuesDict.ContainsKey(rv.Value1))
                                    {
                                        long id = resultColumn.MatrixAutoFillValuesDict[rv.Value1];
                                        resultValue.AvailableValue = resultColumn.ColumnDescription.Test.AvailableValues.FirstOrDefault(o => o.Id == id);
                                    }
                                }
                                else
                                {
                                    resultValue.TestValue1 = rv.Value1;
                                    resultValue.TestValue2 = rv.Value2;
                                }
                                // The error flag and both comments are overwritten whenever a
                                // result exists.
                                resultValue.IsError = rv.ResultType == E_ResultCorrectnessType.Error;
                                resultValue.ErrorComment1 = rv.ErrorComment1;
                                resultValue.ErrorComment2 = rv.ErrorComment2;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ProgressBarDialog.Hide();
                new UnknownException(ex);
            }
            finally
            {
                ignoreResultValuesChanges = false;
            }
            ProgressBarDialog.Hide();
        }

        /// <summary>
        /// Builds row number index. Each clause column takes its digit as (index / weight) % radix,
        /// with the first column least significant. Example: a one-threshold column (radix 2), then
        /// an enum of 3 values. Index 5 gives 5 % 2 = 1, which is "-", then (5 / 2) % 3 = 2, the
        /// third available value. The result columns are then filled from the auto-fill functions.
        /// The returned row is not hand-edited and is not added to matrix.Records.
        /// </summary>
        protected vmMatrixRecord MakeRecord(long index)
        {
            ResultInterpretationMatrixRecordDescription record = new ResultInterpretationMatrixRecordDescription();
            ResultInterpretationMatrixClauseValueDescription rcValue;
            ResultInterpretationMatrixResultValueDescription rsValue;
            ResultInterpretationMatrixClauseValueDescription[] recordClauseValues = new ResultInterpretationMatrixClauseValueDescription[matrixClauseColumns.Count];
            ResultInterpretationMatrixResultValueDescription[] recordResValues = new ResultInterpretationMatrixResultValueDescription[matrixResultColumns.Count];
            int columnIdx = 0;
            int valIdx;
            long idxMod = 1;
            List<SourceValue> sourceValues = new List<SourceValue>();//для использования значений столбцов-исходных данных при расчёте результатов
            foreach (var col in matrixClauseColumns)
            {
                rcValue = new ResultInterpretationMatrixClauseValueDescription();
                rcValue.MatrixClauseColumn = col.ColumnDescription;
                SourceValueExt sourceValue = new SourceValueExt();
                if (col.IsEnum)
                {
                    // The enum digit picks the available value at that position, so the row order
                    // follows the test's AvailableValues order.
                    valIdx = (int)((index / idxMod) % col.ColumnDescription.MatrixSource.Test.AvailableValues.Count);
                    idxMod *= col.ColumnDescription.MatrixSource.Test.AvailableValues.Count;
                    rcValue.AvailableValue = col.ColumnDescription.MatrixSource.Test.AvailableValues[valIdx];
                    sourceValue.StringValue = null;
                    sourceValue.Value = null;
                    sourceValue.EnumerableValue = rcValue.AvailableValue;
                }
                else
                {
                    if (col.PositiveThreasholdValue.IsUse && col.NegativeThreasholdValue.IsUse)
                    {
                        valIdx = (int)((index / idxMod) % 3);
                        idxMod *= 3;
                        // With both thresholds the digit is 0–2, so "?" appears only in this case.
                        rcValue.ClauseValue = values[valIdx];
                    }
                    else
                    {
                        valIdx = (int)((index / idxMod) % 2);
                        idxMod *= 2;
                        // With one threshold the digit is only 0 or 1, so "+" or "-".
                        rcValue.ClauseValue = values[valIdx];
                    }
                    sourceValue.EnumValue = null;
                    sourceValue.StringValue = null;
                    if (rcValue.ClauseValue == "+")
                    {
                        sourceValue.Value = ThreasholdResultValue.Positive;
                    }
                    else if (rcValue.ClauseValue == "-")
                    {
                        sourceValue.Value = ThreasholdResultValue.Negative;
                    }
                    else if (rcValue.ClauseValue == "?")
                    {
                        sourceValue.Value = ThreasholdResultValue.Error;
                    }
                }
                // The value source is picked by the first set value in the order device, test,
                // parameter, as in UpdateResultColumnContent.
                if (col.ColumnDescription.MatrixSource.DeviceValue != null)
                {
                    sourceValue.ValueSource = E_ValueSourceType.Device;
                    sourceValue.ValueName = col.ColumnDescription.MatrixSource.DeviceValue.Designation;
                }
                else if (col.ColumnDescription.MatrixSource.Test != null)
                {
                    sourceValue.ValueSource = E_ValueSourceType.Test;
                    sourceValue.ValueName = col.ColumnDescription.MatrixSource.Test.Designation;
                }
                else if (col.ColumnDescription.MatrixSource.ResultFunctionParameter != null)
                {
                    sourceValue.ValueSource = E_ValueSourceType.Parameter;
                    sourceValue.ValueName = col.ColumnDescription.MatrixSource.ResultFunctionParameter.Designation;
                }
                if (col.ColumnDescription.ReactionMix != null)
                {
                    sourceValue.MixName = col.ColumnDescription.ReactionMix.Designation;
                }
                if (col.ColumnDescription.Channel != null)
                {
                    sourceValue.ChannelName = col.ColumnDescription.Channel.Name;
                    sourceValue.IsVKO = col.ColumnDescription.Channel.IsVKO;
                    sourceValue.ChannelBinding1 = col.ColumnDescription.Channel.ChannelBinding1;
                    sourceValue.ChannelBinding2 = col.ColumnDescription.Channel.ChannelBinding2;
                    sourceValue.IdTestDetecting = col.ColumnDescription.Channel.IdTest;
                }                
                sourceValues.Add(sourceValue);
                record.RecordClauseValues.Add(rcValue);
                // columnIdx counts the clause columns here. It is reset to zero before the
                // result columns.
                recordClauseValues[columnIdx] = rcValue;
                columnIdx++;
            }
            columnIdx = 0;
            foreach (var col in matrixResultColumns)
            {
                rsValue = new ResultInterpretationMatrixResultValueDescription();
                rsValue.MatrixResultColumn = col.ColumnDescription;
                if (col.MatrixAutoFill != null)
                {
                    // Every element was created as SourceValueExt above, so the typed foreach
                    // succeeds. The enum value is remapped through each column's own dictionary
                    // before its function runs.
                    foreach (SourceValueExt value in sourceValues)
                    {
                        if (value.EnumerableValue != null && col.MatrixAutoFillValuesInvertDict.ContainsKey(value.EnumerableValue.Id))
                        {
                            value.EnumValue = col.MatrixAutoFillValuesInvertDict[value.EnumerableValue.Id];
                        }
                    }                    
                    ResultValue rv;
                    try
                    {
                        // A function that throws is treated like one that returns null. The result
                        // value then keeps its defaults.
                        rv = col.MatrixAutoFill.MakeValue(sourceValues, col.ColumnDescription.Test.Id);
                    }
                    catch (Exception)
                    {
                        rv = null;
                    }
                    if (rv != null)
                    {
                        if (col.ColumnDescription.Test.TestType == E_ValueType.Enum)
                        {
                            if (col.MatrixAutoFillValuesDict.ContainsKey(rv.Value1))
                            {
                                long id = col.MatrixAutoFillValuesDict[rv.Value1];
                                rsValue.AvailableValue = col.ColumnDescription.Test.AvailableValues.FirstOrDefault(o => o.Id == id);
                            }
                        }
                        else
                        {
                            rsValue.TestValue1 = rv.Value1;
                            rsValue.TestValue2 = rv.Value2;
                        }
                        rsValue.IsError = rv.ResultType == E_ResultCorrectnessType.Error;
                        rsValue.ErrorComment1 = rv.ErrorComment1;
                        rsValue.ErrorComment2 = rv.ErrorComment2;
                    }
                }
                // Result values are added in column order, so positions in recordResValues match
                // column indexes.
                record.RecordResultValues.Add(rsValue);
                recordResValues[columnIdx] = rsValue;
                columnIdx++;
            }
            // false marks the row as generated, not edited by hand.
            return new vmMatrixRecord(record, recordClauseValues, recordResValues, false);
        }

        /// <summary>
        /// Expands one source into clause columns. Per point gives a column for each reaction mix,
        /// and for each channel of each mix when it is also per channel. Per channel alone gives a
        /// column for each channel setting, identified only by channel name. Otherwise the source
        /// gets a single column. Per point with mixes of 3 and 2 channels, and per channel, gives 5
        /// columns.
        /// </summary>
        protected void AddSrcColumns(ResultIntepretationMatrixSourceDescription srcData, ref int columnIndex)
        {
            if (srcData.IsForEachPoint)
            {
                foreach (var mix in methodic.ReactionMixes)
                {
                    AddSrcColumnsForMix(srcData, mix, ref columnIndex);
                }
            }
            else if (srcData.IsForEachChannel)
            {
                foreach (var channelSettings in methodic.ChannelsSettings)
                {
                    AddSrcColumn(srcData, null, null, channelSettings.ChannelName, columnIndex);
                    ++columnIndex;
                }
            }
            else
            {
                AddSrcColumn(srcData, null, null, null, columnIndex);
                ++columnIndex;
            }
        }

        /// <summary>
        /// One column per channel of the mix when the source is per channel, otherwise one column
        /// for the whole mix.
        /// </summary>
        protected void AddSrcColumnsForMix(ResultIntepretationMatrixSourceDescription srcData, ReactionMixDescription reactionMix, ref int columnIndex)
        {
            if (srcData.IsForEachChannel)
            {
                foreach (var channel in reactionMix.Channels)
                {
                    AddSrcColumn(srcData, reactionMix, channel, null, columnIndex);
                    ++columnIndex;
                }
            }
            else
            {
                AddSrcColumn(srcData, reactionMix, null, null, columnIndex);
                ++columnIndex;
            }
        }

        /// <summary>
        /// Both thresholds start as new descriptions. The description takes the running
        /// columnIndex, and the view model takes its position in matrixClauseColumns. These agree
        /// because the structure rebuild clears the collection and numbers from zero.
        /// </summary>
        protected void AddSrcColumn(ResultIntepretationMatrixSourceDescription srcData, ReactionMixDescription rm, ChannelDescription channel, string channelName, int columnIndex)
        {
            ResultInterpretationMatrixClauseColumnDescription clauseColumn = new ResultInterpretationMatrixClauseColumnDescription();
            clauseColumn.MatrixSource = srcData;
            clauseColumn.NegativeThreasholdValue = new ThreasholdValueDescription();
            clauseColumn.PositiveThreasholdValue = new ThreasholdValueDescription();
            clauseColumn.ReactionMix = rm;
            clauseColumn.Channel = channel;
            clauseColumn.ChannelName = channelName;
            clauseColumn.Index = columnIndex;
            // The column is added to the matrix description and to the view collection together,
            // keeping them parallel.
            matrix.ClauseColumns.Add(clauseColumn);
            vmMatrixClauseColumn vmColumn = new vmMatrixClauseColumn(methodic, clauseColumn);
            vmColumn.Index = matrixClauseColumns.Count;
            matrixClauseColumns.Add(vmColumn);
        }

        /// <summary>
        /// Tests repeated in BiomaterialTests produce one column only. The set keeps the first
        /// occurrence, in list order.
        /// </summary>
        protected void AddResultColumns(ReagentDescription reagent, ref int columnIndex)
        {
            Set<TestDescription> testSet = new Set<TestDescription>();
            foreach (var resColumn in matrix.BiomaterialTests)
            {
                if (!testSet.Contains(resColumn.Test))
                {
                    testSet.Add(resColumn.Test);
                    AddResultColumn(reagent, resColumn.Test, columnIndex);
                    ++columnIndex;
                }
            }
        }

        /// <summary>
        /// Like AddSrcColumn, it adds the column to both the description and the view collection.
        /// The auto-fill function list is chosen by whether the test is an enum.
        /// </summary>
        protected void AddResultColumn(ReagentDescription reagent, TestDescription test, int columnIndex)
        {
            ResultInterpretationMatrixResultColumnDescription resultColumn = new ResultInterpretationMatrixResultColumnDescription();
            resultColumn.Reagent = reagent;
            resultColumn.Test = test;
            resultColumn.Index = columnIndex;
            matrix.ResultColumns.Add(resultColumn);
            vmMatrixResultColumn vmColumn;
            if (resultColumn.Test.TestType == E_ValueType.Enum)
            {
                vmColumn = new vmMatrixResultColumn(this, resultColumn, autoFillFunctionsForEnumTest);
            }
            else
            {
                vmColumn = new vmMatrixResultColumn(this, resultColumn, autoFillFunctionsForStringTest);
            }
            // The view model index is the column's position in matrixResultColumns, which
            // CheckUserChanges uses to index RecordResValues.
            vmColumn.Index = matrixResultColumns.Count;
            matrixResultColumns.Add(vmColumn);
        }
        #endregion

        #region event handlers
        private void MatrixSource_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only changes to these three properties alter what columns the source produces. Other
            // property changes leave the structure current.
            if (e.PropertyName == "DeviceValue" || e.PropertyName == "ResultFunctionParameter" || e.PropertyName == "Test")
            {
                IsNeedUpdateStructure = true;
            }
        }
        private void vmMatrixSource_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Changing the kind of source changes its columns, so the structure is marked stale.
            if (e.PropertyName == "SourceType")
            {
                IsNeedUpdateStructure = true;                
            }
        }
        /// <summary>
        /// Subscribed in the constructor. Any change to the matrix's biomaterial tests changes the
        /// result columns.
        /// </summary>
        protected void CalculatedTests_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            IsNeedUpdateStructure = true;
        }
        #endregion
               
        #region private properties
        private ObservableCollection<MatrixBiomaterialTestDescription> biomaterialTestsForChoose;
        private bool isUseAutoFill;
        #endregion

        #region public properties
        public ResultInterpretationMatrixDescription Matrix
        {
            get
            {
                return this.matrix;
            }
        }
        /// <summary>
        /// Empty when no matrix is loaded.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (matrix != null)
                {
                    return matrix.Name;
                }
                return "";
            }
        }
        public ObservableCollection<vmMatrixClauseColumn> MatrixClauseColumns
        {
            get { return matrixClauseColumns; }
        }
        public ObservableCollection<vmMatrixResultColumn> MatrixResultColumns
        {
            get { return matrixResultColumns; }
        }

        /// <summary>
        /// The setter replaces the collection that UpdateContent and the other methods fill through
        /// the field.
        /// </summary>
        public ObservableCollection<vmMatrixRecord> MatrixRecords
        {
            get { return matrixRecords; }
            set { matrixRecords = value; }
        }
        public ObservableCollection<vmMatrixSource> SourceData
        {
            get { return sourceData; }
        }
        /// <summary>
        /// The setter raises PropertyChanged for this property, so both structure and content
        /// commands depend on it.
        /// </summary>
        public bool IsNeedUpdateStructure
        {            
            get
            {
                return isNeedUpdateStructure;
            }
            protected set
            {
                isNeedUpdateStructure = value;
                base.OnPropertyChanged<vmReagentMatrixEdit>(o => o.IsNeedUpdateStructure);
            }
        }
        public ObservableCollection<MatrixBiomaterialTestDescription> BiomaterialTestsForChoose
        {
            get
            {
                return biomaterialTestsForChoose;
            }
        }
        /// <summary>
        /// Set only in UpdateMatrix while loading.
        /// </summary>
        public bool IsUseAutoFill
        {
            get
            {
                return isUseAutoFill;
            }
            private set
            {
                isUseAutoFill = value;
                base.OnPropertyChanged<vmReagentMatrixEdit>(o => o.IsUseAutoFill);
            }
        }
        #endregion

        #region protected properties
        /// <summary>
        /// True only while UpdateResultColumnContent is writing values.
        /// </summary>
        protected bool ignoreResultValuesChanges = false;
        protected MethodicDescription methodic;
        protected ObservableCollection<vmMatrixSource> sourceData = new ObservableCollection<vmMatrixSource>();
        protected ObservableCollection<vmMatrixClauseColumn> matrixClauseColumns = new ObservableCollection<vmMatrixClauseColumn>();
        protected ObservableCollection<vmMatrixResultColumn> matrixResultColumns = new ObservableCollection<vmMatrixResultColumn>();
        /// <summary>
        /// Every generated row, one per combination index, in index order.
        /// </summary>
        protected ObservableCollection<vmMatrixRecord> matrixRecords = new ObservableCollection<vmMatrixRecord>();
        /// <summary>
        /// Rows whose descriptions are in matrix.Records. These are the only rows kept when the
        /// matrix is stored.
        /// </summary>
        protected ObservableCollection<vmMatrixRecord> userChangedRecords = new ObservableCollection<vmMatrixRecord>();
        /// <summary>
        /// Auto-fill functions for enum result tests (IsForEnumTest == 1). The collection below
        /// holds the others (IsForEnumTest == 0).
        /// </summary>
        protected VirtualizingCollection<MatrixAutoFillFunction> autoFillFunctionsForEnumTest = new VirtualizingCollection<MatrixAutoFillFunction>(new ItemsProvider<MatrixAutoFillFunction>(o => o.IsForEnumTest == 1));
        protected VirtualizingCollection<MatrixAutoFillFunction> autoFillFunctionsForStringTest = new VirtualizingCollection<MatrixAutoFillFunction>(new ItemsProvider<MatrixAutoFillFunction>(o => o.IsForEnumTest == 0));
        protected ResultInterpretationMatrixDescription matrix;
        protected bool isNeedUpdateStructure = false;
        /// <summary>
        /// Maps a clause digit to its symbol for MakeRecord and IndexFromValue. Changing the order
        /// would change the index of every stored row.
        /// </summary>
        protected static string[] values = new string[] { "+", "-", "?" };
        #endregion

        #region constructor
        /// <summary>
        /// Loads the editor from the given matrix, then watches its biomaterial tests. It
        /// subscribes after loading, so loading alone does not mark the structure as stale.
        /// </summary>
        public vmReagentMatrixEdit(ResultInterpretationMatrixDescription matrix, MethodicDescription methodic, ObservableCollection<MatrixBiomaterialTestDescription> biomaterialTestsForChoose)
        {
            try
            {
                this.matrix = matrix;
                this.methodic = methodic;
                this.biomaterialTestsForChoose = biomaterialTestsForChoose;
                this.UpdateMatrix();
                matrix.BiomaterialTests.CollectionChanged += CalculatedTests_CollectionChanged;
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }
        #endregion

        /// <summary>
        /// Always returns true.
        /// </summary>
        protected bool checkStructure()
        {
            return true;
        }
    }
}
