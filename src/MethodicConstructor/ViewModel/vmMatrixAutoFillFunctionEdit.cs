/*
 * Editor for a MatrixAutoFillFunction record built on vmEditRecordBase. Initialize loads every
 * EnumerableValue into one shared list, wraps each stored code row in a vmMatrixAutoFillEnum that
 * gets that list, and copies the stored library files locally. Save runs under a progress dialog
 * and checks the name is unique, then checks the code rows of enum functions. If the file list was
 * replaced, it finds a library class through MatrixAutoFillDllChecker in a temporary loader and
 * uploads the files. After that it saves the record and rewrites its code rows.
 * MatrixAutoFillDllChecker accepts only an exported, non-abstract class that implements
 * IMatrixAutoFill and has a public parameterless constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using CalculationLib.MatrixAutoFill;
using CommonLib;
using ControlLibrary.Popups;
using DataAccess.Entities;
using DataAccess.Providers;
using MethodicConstructor.View;
using MethodicCreationLib.BaseViewModels;
using Utilities.AssemblyUtils;
using Utilities.MVVM;
using Wintellect.PowerCollections;

namespace MethodicConstructor.ViewModel
{
    /// <summary>
    /// Редактирование алгоритма автоматического заполнения матриц: наименование, вид тестов,
    /// файлы библиотеки и (для тестов-перечислений) соответствие кодов функции значениям тестов
    /// </summary>
    public class vmMatrixAutoFillFunctionEdit : vmEditRecordBase<MatrixAutoFillFunction, viewMatrixAutoFillFunctionEdit>
    {
        #region Fields

        /// <summary>
        /// Set only by the FileNames setter and cleared after the files are uploaded, so the
        /// library check and upload run once per new list.
        /// </summary>
        private bool isChangeFileNames = false;
        private List<string> fileNames = new List<string>();
        private readonly ObservableCollection<vmMatrixAutoFillEnum> enumValues = new ObservableCollection<vmMatrixAutoFillEnum>();
        /// <summary>
        /// Single instance shared by every code row as its list of choices, and used by
        /// checkIfEnumValuesCorrect to confirm that a chosen value exists.
        /// </summary>
        private readonly ObservableCollection<EnumerableValue> enumerableValues = new ObservableCollection<EnumerableValue>();

        #endregion

        #region Public Properties

        /// <summary>
        /// Функция для тестов-перечислений (иначе - для остальных тестов)
        /// </summary>
        public bool IsForEnumTest
        {
            // The record keeps the flag as an integer; any value other than 1 reads as false.
            get { return record.IsForEnumTest == 1; }
            set
            {
                record.IsForEnumTest = value ? 1 : 0;
                OnPropertyChanged<vmMatrixAutoFillFunctionEdit>(o => o.IsForEnumTest);
            }
        }

        /// <summary>
        /// Файлы библиотеки; изменением считается только присваивание нового списка
        /// </summary>
        public List<string> FileNames
        {
            get { return fileNames; }
            set
            {
                fileNames = value;
                isChangeFileNames = true;
                OnPropertyChanged<vmMatrixAutoFillFunctionEdit>(o => o.FileNames);
            }
        }

        /// <summary>
        /// Коды значений функции и соответствующие им значения тестов
        /// </summary>
        public ObservableCollection<vmMatrixAutoFillEnum> EnumValues
        {
            get { return enumValues; }
        }

        #endregion

        #region Initialize

        public override void Initialize(MatrixAutoFillFunction record, string recordName)
        {
            try
            {
                base.Initialize(record, recordName);
                // Filled before the rows are built, so every row receives an already populated
                // choice list.
                loadEnumerableValues();

                // Rows and files are loaded only when a record was passed in; otherwise both lists
                // stay empty.
                if (record != null)
                {
                    foreach (MatrixAutoFillEnumValue value in this.record.MatricesAutoFillEnumValue)
                    {
                        enumValues.Add(new vmMatrixAutoFillEnum(value, enumerableValues));
                    }

                    if (this.record.Resource != null && !string.IsNullOrEmpty(this.record.Resource.Name))
                    {
                        // Хранимые файлы копируются в локальную папку, чтобы изменённый список можно было
                        // проверить и сохранить вместе с ними. Поле задаётся напрямую, чтобы загрузка не
                        // считалась изменением файлов. Коды загружаются раньше: сбой файлового сервера
                        // не должен оставить их пустыми (сохранение удалило бы их)
                        fileNames = ResourceProvider.GetLocalFiles(this.record);
                    }
                }
            }
            catch (Exception e)
            {
                // A failure here is handed to UnknownException; any code rows added before it stay
                // in the list.
                new UnknownException(e);
            }
        }

        #endregion

        #region Save

        protected override void OnSaveExecute(object obj)
        {
            try
            {
                // The dialog is hidden in the finally block, so every early return below also
                // hides it.
                ProgressBarDialog.Show();

                // The record's own Id is excluded, so saving under the current name passes.
                if (MatrixAutoFillFunction.Exists(o => o.Name == record.Name && o.Id != record.Id))
                {
                    MessageBox.Show("Алгоритм автоматического заполнения матриц с заданным наименованием уже существует. Задайте другое наименование.", "Внимание", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                // Code rows are validated only for enum functions; for other functions they are
                // deleted below without being checked.
                if (IsForEnumTest && !checkIfEnumValuesCorrect())
                {
                    return;
                }

                // Without a new file list, the stored ClassPath, ExePath and files are kept as
                // they are.
                if (isChangeFileNames)
                {
                    bool isLibraryFound = false;
                    // One temporary loader serves all files and is unloaded after the loop.
                    AssemblyTemporaryLoader atl = new AssemblyTemporaryLoader("tempLoader");
                    foreach (string file in fileNames)
                    {
                        // The comparison is exact and case-sensitive: "lib.dll" is checked, but
                        // "lib.DLL" and other files are only uploaded.
                        if (Path.GetExtension(file) == ".dll")
                        {
                            MatrixAutoFillDllChecker checker = atl.GetLoader<MatrixAutoFillDllChecker>();
                            if (checker != null)
                            {
                                string className = checker.Check(file);
                                // Each match overwrites the previous one, so if a.dll and b.dll
                                // both qualify, the record keeps b's class and the name "b.dll".
                                // ExePath holds the file name without its directory.
                                if (!string.IsNullOrEmpty(className))
                                {
                                    isLibraryFound = true;
                                    record.ClassPath = className;
                                    record.ExePath = Path.GetFileName(file);
                                }
                            }
                        }
                    }
                    atl.Unload();

                    // When no library qualifies, the save stops before any upload or record write.
                    if (!isLibraryFound)
                    {
                        MessageBox.Show("Среди указанных файлов не найдено библиотеки, в которой есть открытый класс, реализующий интерфейс IMatrixAutoFill.", "Внимание", MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }

                    // Files are uploaded before the base save, so the record is written together
                    // with what SaveFiles set on it.
                    ResourceProvider.SaveFiles(record, fileNames);
                    isChangeFileNames = false;
                }

                // Запись сохраняется раньше кодов значений, чтобы они получили её Id
                base.OnSaveExecute(obj);

                // Коды значений переписываются заново; у функции для остальных тестов их нет
                MatrixAutoFillEnumValue.Delete(o => o.IdMatrixAutoFillFunction == record.Id);
                if (IsForEnumTest)
                {
                    foreach (vmMatrixAutoFillEnum row in enumValues)
                    {
                        MatrixAutoFillEnumValue value = row.AutoFillEnumValue;
                        // The rows with the old Ids were just deleted, so each row is written
                        // again under the record's current Id.
                        value.Id = 0;
                        value.IdMatrixAutoFillFunction = record.Id;
                        value.Save();
                    }
                }
            }
            catch (Exception e)
            {
                // Failures in any step are handed to UnknownException; steps already completed,
                // such as an upload, are not undone.
                new UnknownException(e);
            }
            finally
            {
                ProgressBarDialog.Hide();
            }
        }

        protected override bool OnSaveCanExecute(object obj)
        {
            // Only a non-empty name is required here; uniqueness, codes and library are checked
            // when the command runs.
            return !string.IsNullOrEmpty(record.Name);
        }

        /// <summary>
        /// Каждый код задан и встречается один раз, каждому соответствует своё существующее значение
        /// теста (матрица строит по ним прямой и обратный словари)
        /// </summary>
        protected bool checkIfEnumValuesCorrect()
        {
            // The rows are checked in order and the first failure shows a message and stops: empty
            // code, then a value not in the loaded list, then a repeated code, then a repeated
            // value. Example: rows ("A", 5) and ("B", 5) give the message for code "B", because
            // value 5 is already taken.
            Set<string> codes = new Set<string>();
            Set<long> values = new Set<long>();
            foreach (vmMatrixAutoFillEnum row in enumValues)
            {
                MatrixAutoFillEnumValue value = row.AutoFillEnumValue;
                if (string.IsNullOrEmpty(value.ValueCode))
                {
                    MessageBox.Show("Не у всех строк задан код значения. Задайте код значения.", "Внимание", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
                }
                // This also fails a row whose chosen value is not among the loaded test values,
                // including a row with no choice made.
                if (!enumerableValues.Any(o => o.Id == value.IdEnumerableValue))
                {
                    MessageBox.Show(string.Format("Для кода \"{0}\" не выбрано значение теста. Выберите значение теста.", value.ValueCode), "Внимание", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
                }
                if (codes.Contains(value.ValueCode))
                {
                    MessageBox.Show(string.Format("Код \"{0}\" задан в нескольких строках. Задайте другой код.", value.ValueCode), "Внимание", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
                }
                if (values.Contains(value.IdEnumerableValue))
                {
                    MessageBox.Show(string.Format("Значение теста кода \"{0}\" уже выбрано для другого кода. Выберите другое значение теста.", value.ValueCode), "Внимание", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
                }
                codes.Add(value.ValueCode);
                values.Add(value.IdEnumerableValue);
            }
            return true;
        }

        #endregion

        #region Commands

        public ObjectRelayCommand AddEnumValueCommand { get { return new ObjectRelayCommand(OnAddEnumValueExecute, OnAddEnumValueCanExecute); } }

        protected void OnAddEnumValueExecute(object obj)
        {
            // A new row starts empty and fails validation until a code and a test value are set.
            enumValues.Add(new vmMatrixAutoFillEnum(new MatrixAutoFillEnumValue(), enumerableValues));
        }

        protected bool OnAddEnumValueCanExecute(object obj)
        {
            // Turning IsForEnumTest off keeps the rows in view, but saving then deletes the stored
            // rows and writes none.
            return IsForEnumTest;
        }

        public RelayCommand<IEnumerable> DelEnumValuesCommand { get { return new RelayCommand<IEnumerable>(OnDelEnumValuesExecute, OnDelEnumValuesCanExecute); } }

        protected void OnDelEnumValuesExecute(IEnumerable rows)
        {
            // Строки копируются: переданный список выделения меняется при удалении
            foreach (vmMatrixAutoFillEnum row in rows.OfType<vmMatrixAutoFillEnum>().ToList())
            {
                enumValues.Remove(row);
            }
        }

        protected bool OnDelEnumValuesCanExecute(IEnumerable rows)
        {
            // Items of other types in the selection are ignored; the command is enabled only if at
            // least one row is selected.
            return rows != null && rows.OfType<vmMatrixAutoFillEnum>().Any();
        }

        #endregion

        #region Enumerable values

        /// <summary>
        /// The list is not cleared first; Initialize calls this once, before any row is built.
        /// </summary>
        private void loadEnumerableValues()
        {
            foreach (EnumerableValue value in EnumerableValue.All())
            {
                enumerableValues.Add(value);
            }
        }

        #endregion
    }

    /// <summary>
    /// Ищет в библиотеке открытый класс, реализующий IMatrixAutoFill (во временном домене)
    /// </summary>
    [Serializable]
    public class MatrixAutoFillDllChecker : Loader
    {
        /// <summary>
        /// Полное имя класса; null, если сборка не загрузилась или такого класса нет. Матрица
        /// создаёт класс по этому имени конструктором без параметров и приводит к IMatrixAutoFill.
        /// </summary>
        public string Check(string assemblyPath)
        {
            // A null result means the assembly did not load, and Check returns null.
            var asm = LoadFrom(assemblyPath);
            if (asm != null)
            {
                foreach (var t in asm.GetExportedTypes())
                {
                    // Exported types are scanned in the order the assembly returns them, and the
                    // first qualifying class wins.
                    if (t.IsClass && !t.IsAbstract && typeof(IMatrixAutoFill).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
                    {
                        return t.FullName;
                    }
                }
            }
            return null;
        }
    }
}
