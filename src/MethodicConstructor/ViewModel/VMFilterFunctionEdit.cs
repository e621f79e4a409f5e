/*
 * Edits a filter function record together with its parameter list and its attached files.
 * Initialize loads the parameters into a change-tracking collection and fetches the stored files;
 * the add and delete commands only change that collection, and nothing reaches storage until save.
 * Saving validates the parameters, rejects a duplicate function name and, when the file list was
 * replaced, loads each .dll through a temporary loader to find a class implementing
 * IFilterFunction before storing the files. The base class then saves the record, after which
 * removed parameters are deleted, changed ones saved, and listeners are notified.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using ControlLibrary.Popups;
using CommonLib;
using DataAccess;
using DataAccess.Entities;
using DataAccess.Providers;
using DeviceDriverLib;
using DeviceManager;
using MethodicConstructor.View;
using MethodicCreationLib.BaseViewModels;
using MethodicConstructor.CodeGeneration;
using Utilities.MVVM;
using Utilities;
using Utilities.SpecialCollections;
using Wintellect.PowerCollections;
using Utilities.AssemblyUtils;
using MessageBox = System.Windows.MessageBox;

namespace MethodicConstructor.ViewModel
{
    public class vmFilterFunctionEdit : vmEditRecordBase<FilterFunction, viewFilterFunctionEdit>
    {
        /// <summary>
        /// Tracks added, removed and changed items; the save reads RemovedItems and ChangedItems
        /// from it rather than comparing against the database.
        /// </summary>
        private ObservableChangesControlCollection<FilterFunctionParameter> parameters = new ObservableChangesControlCollection<FilterFunctionParameter>();
        /// <summary>
        /// Set only by the FileNames setter, so files are checked and uploaded on save only when a
        /// new list was assigned through the property.
        /// </summary>
        private bool isChangeFileNames = false;
        private List<string> fileNames = new List<string>();

        public ObservableChangesControlCollection<FilterFunctionParameter> Parameters
        {
            get { return parameters; }
        }

        public List<string> FileNames
        {
            get { return fileNames; }
            set
            {
                fileNames = value;
                // Only assigning a whole list raises the flag; adding to the existing list in
                // place does not.
                isChangeFileNames = true;
                OnPropertyChanged<vmFilterFunctionEdit>(o => o.FileNames);
            }
        }

        public override void Initialize(FilterFunction record, string recordName)
        {
            try
            {
                base.Initialize(record, recordName);

                if (record != null)
                {
                    foreach (FilterFunctionParameter p in record.FilterFunctionParameters)
                    {
                        parameters.Add(p);
                        // Resetting after each add keeps loaded parameters out of ChangedItems, so
                        // a save writes them back only if they were edited.
                        parameters.ResetToNonChanges();
                    }

                    if (this.record.Resource != null && !string.IsNullOrEmpty(this.record.Resource.Name))
                    {
                        // The stored files are copied to a local folder, so that a changed list
                        // can be checked and saved with them. The field is set directly so that
                        // loading does not raise the change flag. The parameters are loaded
                        // first, so a file server failure does not leave them empty.
                        fileNames = ResourceProvider.GetLocalFiles(this.record);
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is passed to UnknownException and not rethrown, so the editor
                // keeps whatever was loaded before the failure.
                new UnknownException(e);
            }
        }

        protected override void OnSaveExecute(object obj)
        {
            try
            {
                // Shown before validation; the finally block hides it on every exit, including the
                // early returns below.
                ProgressBarDialog.Show();

                if (!checkIfParametersCorrect())
                {
                    return;
                }

                // Excluding the record's own Id lets an existing record be saved under its
                // unchanged name. With record Id 5 named "Median" and another record Id 7 also
                // named "Median", the save stops here; string.Equals is ordinal, so "median" would
                // pass.
                if (FilterFunction.Exists(o => o.Name.Equals(record.Name) && o.Id != record.Id))
                {
                    MessageBox.Show("Функция фильтрации с заданным наименованием уже существует. Задайте другое наименование.", "Внимание", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                if (isChangeFileNames)
                {
                    bool isLibraryFound = false;
                    // All DLL checks share one temporary loader, unloaded once after the loop. If
                    // several DLLs contain a matching class, the last one in fileNames sets
                    // ClassPath and ExePath: with a.dll and b.dll both matching, b.dll wins.
                    AssemblyTemporaryLoader atl = new AssemblyTemporaryLoader("tempLoader");
                    foreach (string file in fileNames)
                    {
                        // The extension comparison is case-sensitive, so a file ending in ".DLL"
                        // is not checked.
                        if (Path.GetExtension(file) == ".dll")
                        {
                            FilterFunctionDllChecker ffChecker = atl.GetLoader<FilterFunctionDllChecker>();
                            if (ffChecker != null)
                            {
                                string className = ffChecker.Check(file);
                                if (!string.IsNullOrEmpty(className))
                                {
                                    isLibraryFound = true;
                                    // ExePath keeps only the file name; the files themselves are
                                    // stored through ResourceProvider.SaveFiles.
                                    record.ClassPath = className;
                                    record.ExePath = Path.GetFileName(file);
                                }
                            }
                        }
                    }
                    atl.Unload();

                    // With no matching library, nothing is saved: neither the files, the record
                    // nor the parameters.
                    if (!isLibraryFound)
                    {
                        MessageBox.Show("Среди указанных файлов не найдено библиотеки в которой присутствует класс, реализующий интерфейс IFilterFunction.");
                        return;
                    }

                    // Files are stored before the record; if the base save then throws, the files
                    // remain stored.
                    ResourceProvider.SaveFiles(record, fileNames);
                }

                // The record is saved first so a new record has its Id before parameters are bound
                // to it through IdFilterFunction.
                base.OnSaveExecute(obj);

                foreach (FilterFunctionParameter fp in parameters.RemovedItems)
                {
                    fp.Delete();
                }

                foreach (FilterFunctionParameter fp in parameters.ChangedItems)
                {
                    fp.IdFilterFunction = record.Id;
                    fp.Save();
                }

                // Clears the tracked changes so a second save does not repeat the deletes and
                // saves.
                parameters.ResetToNonChanges();
                App.EventsManager.SendFilterFunctionsChanged(this);
            }
            catch (Exception e)
            {
                new UnknownException(e);
            }
            finally
            {
                ProgressBarDialog.Hide();
            }
        }

        protected override bool OnSaveCanExecute(object obj)
        {
            // Only the name enables saving; parameter rules are checked when the save runs.
            return !string.IsNullOrEmpty(record.Name);
        }

        /// <summary>
        /// A new command object is built on each read of the property.
        /// </summary>
        public ObjectRelayCommand GenerateCodeCommand { get { return new ObjectRelayCommand(OnGenerateCodeExecute, OnGenerateCodeCanExecute); } }

        protected void OnGenerateCodeExecute(object obj)
        {
            try
            {
                if (!checkIfParametersCorrect())
                {
                    return;
                }

                // If no device model matches the name, the command does nothing and shows no
                // message.
                DeviceModel dm = DeviceModelManager.GetDeviceModel(record.DeviceModelName);
                if (dm != null)
                {
                    FolderBrowserDialog fbDialog = new FolderBrowserDialog();
                    if (fbDialog.ShowDialog() == DialogResult.OK)
                    {
                        Dictionary<string, string> parametersDict = new Dictionary<string, string>();
                        foreach (var p in parameters)
                        {
                            // Dictionary.Add throws on a repeated key, which
                            // checkIfParametersCorrect, run above, excludes by rejecting repeated
                            // designations.
                            parametersDict.Add(p.Designation, p.Name);
                        }
                        FilterFunctionCodeGenerator.GenerateCode(dm, parametersDict, fbDialog.SelectedPath);
                    }
                }
            }
            catch (Exception e)
            {
                new UnknownException(e);
            }
        }

        protected bool OnGenerateCodeCanExecute(object obj)
        {
            return record != null && !string.IsNullOrEmpty(record.DeviceModelName);
        }

        public ObjectRelayCommand AddParameterCommand { get { return new ObjectRelayCommand(OnAddParameterExecute, OnAddParameterCanExecute); } }

        protected void OnAddParameterExecute(object obj)
        {
            parameters.Add(new FilterFunctionParameter());
        }

        protected bool OnAddParameterCanExecute(object obj)
        {
            return record != null;
        }

        public RelayCommand<IEnumerable> DelParametersCommand { get { return new RelayCommand<IEnumerable>(OnDelParametersExecute, OnDelParametersCanExecute); } }

        protected void OnDelParametersExecute(IEnumerable rows)
        {
            try
            {
                // The selected rows are copied first, so removing items from parameters cannot
                // change the sequence while it is still being enumerated.
                List<FilterFunctionParameter> list = new List<FilterFunctionParameter>();
                foreach (var item in rows)
                {
                    var p = item as FilterFunctionParameter;
                    if (p != null)
                    {
                        list.Add(p);
                    }
                }

                foreach (var p in list)
                {
                    parameters.Remove(p);
                }
            }
            catch (Exception e)
            {
                new UnknownException(e);
            }
        }

        protected bool OnDelParametersCanExecute(IEnumerable rows)
        {
            // Enabled only when at least one selected row is a parameter; other row objects, such
            // as a grid's new-item placeholder, are ignored.
            if (rows != null && record != null)
            {
                foreach (var item in rows)
                {
                    if (item is FilterFunctionParameter)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Stops at the first failing parameter, checking in this order: empty name, empty
        /// designation, repeated designation, repeated name. For (A, "x") followed by (B, "x"), the
        /// second parameter fails on the repeated designation. A null record or an empty list
        /// passes.
        /// </summary>
        protected bool checkIfParametersCorrect()
        {
            if (record != null)
            {
                Set<string> namesSet = new Set<string>();
                Set<string> designSet = new Set<string>();
                foreach (var p in parameters)
                {
                    if (string.IsNullOrEmpty(p.Name))
                    {
                        MessageBox.Show("Не у всех параметров задано наименование. Задайте наименование.");
                        return false;
                    }
                    if (string.IsNullOrEmpty(p.Designation))
                    {
                        MessageBox.Show("Не у всех параметров задано обозначение для расчётов. Задайте обозначение для расчётов.");
                        return false;
                    }
                    if (designSet.Contains(p.Designation))
                    {
                        MessageBox.Show(
                            string.Format("У нескольких параметров задано одинаковое обозначение для расчётов (\"{0}\"). Задайте другое обозначение для расчётов.", p.Designation));
                        return false;
                    }
                    if (namesSet.Contains(p.Name))
                    {
                        MessageBox.Show(string.Format("У нескольких параметров задано одинаковое наименование (\"{0}\"). Задайте другое наименование.", p.Name));
                        return false;
                    }
                    namesSet.Add(p.Name);
                    designSet.Add(p.Designation);
                }
            }
            return true;
        }
    }

    [Serializable]
    public class FilterFunctionDllChecker : Loader
    {
        /// <summary>
        /// Returns "Namespace.Name" of the first exported type whose interfaces, inherited ones
        /// included, contain one simply named IFilterFunction, from any namespace; a type
        /// Filters.Median gives "Filters.Median". Returns null when nothing matches or LoadFrom
        /// gives null.
        /// </summary>
        public string Check(string assemblyPath)
        {
            var asm = LoadFrom(assemblyPath);
            if (asm != null)
            {
                foreach (var t in asm.GetExportedTypes())
                {
                    foreach (var ti in t.GetInterfaces())
                    {
                        if (ti.Name.Equals("IFilterFunction"))
                        {
                            return string.Format("{0}.{1}", t.Namespace, t.Name);
                        }
                    }
                }
            }
            return null;
        }
    }
}
