using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using CalculationLib.MatrixAutoFill;
using ControlLibrary.SpecialControls;
using DataAccess.Entities;
using DataAccess.Providers;
using MethodicDescriptionLib;
using Utilities.DataVirtualization;
using Utilities.MVVM;

namespace MethodicConstructor.ViewModel.MatrixEdit
{
    /// <summary>
    /// Колонка матрицы интерпретации результатов
    /// </summary>
    public class vmMatrixResultColumn : vmMatrixColumn
    {
        #region Данные
        /// <summary>
        /// Родительская матрица
        /// </summary>
        private vmReagentMatrixEdit parent;

        /// <summary>
        /// Описание колонки
        /// </summary>
        private ResultInterpretationMatrixResultColumnDescription columnDescription;

        /// <summary>
        /// Доступные функции автоматического заполнения матрицы
        /// </summary>
        private VirtualizingCollection<MatrixAutoFillFunction> autoFillFunctions;

        /// <summary>
        /// Выбранная функция автоматического заполнения матриц
        /// </summary>
        private MatrixAutoFillFunction selectedAutoFillFunction;

        /// <summary>
        /// Функция автоматического для заполнения матрицы
        /// </summary>
        private IMatrixAutoFill matrixAutoFill;

        /// <summary>
        /// Значения колонки автоматического заполнения матрицы
        /// Ключ - значение колонки
        /// Значение - идентификатор значения перечисления
        /// </summary>
        private Dictionary<string, long> matrixAutoFillValuesDict = new Dictionary<string, long>();

        /// <summary>
        /// Значения колонки автоматического заполнения матрицы
        /// Ключ - идентификатор значения перечисления
        /// Значение - значение колонки
        /// </summary>
        private Dictionary<long, string> matrixAutoFillValuesInvertDict = new Dictionary<long, string>();

        #endregion

        #region Конструктор колонки результата матрицы
        /// <summary>
        /// autoFillFunctions may be null, in which case no saved function is restored; an id with
        /// no match leaves the selection null.
        /// </summary>
        public vmMatrixResultColumn(vmReagentMatrixEdit parent, ResultInterpretationMatrixResultColumnDescription columnDescription, VirtualizingCollection<MatrixAutoFillFunction> autoFillFunctions)
        {
            this.autoFillFunctions = autoFillFunctions;
            this.parent = parent;

            this.columnDescription = columnDescription;

            if (columnDescription.IdMatrixAutoFill != null && autoFillFunctions!=null)
                SelectedAutoFillFunction = autoFillFunctions.FirstOrDefault(o => o.Id == columnDescription.IdMatrixAutoFill.Value);
        }
        #endregion

        #region Свойства

        /// <summary>
        /// Наименование колонки
        /// </summary>
        public override string Name
        {
            get
            {
                // Returns an empty name until a test is set; a null reagent means the column
                // belongs to the sample.
                if (ColumnDescription != null && ColumnDescription.Test != null)
                {
                    if (ColumnDescription.Reagent != null)
                    {
                        return String.Format("{0} для {1}", ColumnDescription.Test.Name1, ColumnDescription.Reagent.Name1);
                    }
                    else
                    {
                        return String.Format("{0} для образца", ColumnDescription.Test.Name1);
                    }
                }
                else
                    return "";
            }
        }

        /// <summary>
        /// Описание колонки
        /// </summary>
        public ResultInterpretationMatrixResultColumnDescription ColumnDescription
        {
            get { return columnDescription; }
        }

        /// <summary>
        /// Доступные функции автоматического заполнения матрицы
        /// </summary>
        public VirtualizingCollection<MatrixAutoFillFunction> AutoFillFunctions
        {
            get { return autoFillFunctions; }
        }

        /// <summary>
        /// Значения функции автоматического заполнения матрицы
        /// </summary>
        public Dictionary<string, long> MatrixAutoFillValuesDict
        {
            get { return matrixAutoFillValuesDict; }
        }

        /// <summary>
        /// Выбранная функция автоматического заполнения матриц
        /// </summary>
        public MatrixAutoFillFunction SelectedAutoFillFunction
        {
            get { return selectedAutoFillFunction; }
            set
            {
                // Assigning the same function again is ignored, so the plugin is not reloaded and
                // the value maps keep their contents.
                if (selectedAutoFillFunction != value)
                {
                    selectedAutoFillFunction = value;
                    // Old plugin and both maps are reset before the new function is read, so a
                    // failed load leaves the column with no plugin rather than the previous one.
                    matrixAutoFill = null;
                    matrixAutoFillValuesDict.Clear();
                    matrixAutoFillValuesInvertDict.Clear();

                    if (selectedAutoFillFunction != null)
                    {
                        // Устанавливаем идентификатор выбранной функции автоматического заполнения матрицы
                        columnDescription.IdMatrixAutoFill = selectedAutoFillFunction.Id;

                        // Составляем словарь возможных значений перечисления
                        foreach (MatrixAutoFillEnumValue record in selectedAutoFillFunction.MatricesAutoFillEnumValue)
                        {
                            // The two maps must stay mirrored; a duplicate value code or
                            // enumeration id makes Add throw and leaves the maps half filled.
                            matrixAutoFillValuesDict.Add(record.ValueCode, record.IdEnumerableValue);
                            matrixAutoFillValuesInvertDict.Add(record.IdEnumerableValue, record.ValueCode);
                        }

                        // Загружаем библиотеку с функцией
                        if (selectedAutoFillFunction != null)
                        {
                            // Формируем путь до файла
                            string tmpFolder = string.Format("{0}\\{1}", App.TempMatrixAutoFillFolder, selectedAutoFillFunction.Id);
                            // ExePath is taken relative to the function's own temp folder.
                            string tmpPath = string.Format("{0}\\{1}", tmpFolder, selectedAutoFillFunction.ExePath);

                            // Проверяем, получен ли уже файл функции, если нет, создаём папку и получаем его
                            if (!File.Exists(tmpPath))
                            {
                                // Files are fetched while the function's file is missing, so an
                                // earlier failed fetch is tried again.
                                Directory.CreateDirectory(tmpFolder);
                                // Получаем файл функции
                                ResourceProvider.GetFiles(tmpFolder, selectedAutoFillFunction);
                            }

                            // When the file is missing no plugin is created; the Update command
                            // stays disabled because MatrixAutoFill is null.
                            if (File.Exists(tmpPath))
                            {
                                // LoadFrom keeps the assembly loaded for the life of the app
                                // domain, so choosing a function again loads from the same path.
                                Assembly assembly = Assembly.LoadFrom(tmpPath);
                                if (assembly != null)
                                    matrixAutoFill = assembly.CreateInstance(selectedAutoFillFunction.ClassPath) as IMatrixAutoFill;
                            }
                        }
                    }
                    else
                    {
                        // Сбрасываем идентификатор функции автоматического заполнения матрицы
                        columnDescription.IdMatrixAutoFill = null;
                    }

                    // Raised only when the selection really changes; IdMatrixAutoFill in the
                    // description is already updated by this point.
                    OnPropertyChanged(o => o.SelectedAutoFillFunction);
                }
            }
        }

        /// <summary>
        /// Наименование реагента
        /// </summary>
        public string ReagentName
        {
            get
            {
                if (columnDescription != null)
                {
                    if (columnDescription.Reagent != null)
                    {
                        // Reagent name follows the main interface language; the sample column gets
                        // a fixed label.
                        if (LocalizationControls.MainLanguage == E_VisibleLanguage.Language1)
                            return columnDescription.Reagent.Name1;
                        else
                            return columnDescription.Reagent.Name2;
                    }
                    else
                        return "Образец";
                }
                else
                    return "";
            }
        }

        /// <summary>
        /// Функция автоматического заполнения матрицы
        /// </summary>
        public IMatrixAutoFill MatrixAutoFill
        {
            get { return matrixAutoFill;}
        }

        /// <summary>
        /// Значения функции автоматического заполнения матрицы
        /// Ключ - идентификатор значения перечисления
        /// Значение - значение расчётной функции
        /// </summary>
        public Dictionary<long, string> MatrixAutoFillValuesInvertDict
        {
            get { return matrixAutoFillValuesInvertDict; }
        }

        /// <summary>
        /// Комманда на обновление колонки результатов
        /// </summary>
        public ObjectRelayCommand UpdateCommand
        {
            get
            {
                // A new command object is built on every read, so bindings get a fresh instance
                // each time.
                return new ObjectRelayCommand(OnUpdateExecute, OnUpdateCanExecute);
            }
        }
        #endregion

        #region Методы

        /// <summary>
        /// Событие нажатия на "Обновить"
        /// </summary>
        /// <param name="obj">Параметр команды</param>
        protected void OnUpdateExecute(object obj)
        {
            // The parent matrix does the filling so it can reach all records and this column
            // together.
            parent.UpdateResultColumnContent(this);
        }

        /// <summary>
        /// Разрешение команды на "Обновить"
        /// </summary>
        /// <param name="obj">Параметр команды</param>
        /// <returns>Можно ли выполнять команду</returns>
        protected bool OnUpdateCanExecute(object obj)
        {
            // Update needs a loaded plugin, a matrix whose structure is current, and at least one
            // record to fill.
            return selectedAutoFillFunction != null && matrixAutoFill != null
                && !parent.IsNeedUpdateStructure && parent.MatrixRecords.Count > 0;
        }

        #endregion
    }
}
