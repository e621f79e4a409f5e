/*
 * Edits one methodic. The constructor loads its description through MethodicController, and view
 * models for tests, reaction mixes, biomaterials, graphs, calculated tests, filter parameters and
 * matrices then edit the objects of that same description. The editor keeps each view-model
 * collection in step with the matching description list by adding and removing in both places.
 * Save moves the filter parameter rows into the description and trims matrix rows before
 * MethodicController.Save writes the methodic, then announces the change. Handlers on
 * App.EventsManager reload test values and filter functions while the editor is open, and
 * OnDispose removes them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using CommonLib;
using DataAccess.Controllers;
using DataAccess.Entities;
using DeviceDriverLib;
using MethodicConstructor.View;
using MethodicConstructor.ViewModel.MatrixEdit;
using MethodicDescriptionLib;
using Utilities.MVVM;

namespace MethodicConstructor.ViewModel
{
    /// <summary>
    /// Редактор методики
    /// </summary>
    public class vmMethodicEdit : MultiViewWorkspace<viewMethodicEdit>
    {
        #region Fields

        /// <summary>
        /// The methodic entity row: SelectedFilterFunction writes IdFilterFunction straight onto
        /// it, and Save receives it together with the description.
        /// </summary>
        private readonly Methodic methodic;
        /// <summary>
        /// The single description object that every sub view model edits in place; nothing is
        /// written anywhere until MethodicController.Save is given it.
        /// </summary>
        private readonly MethodicDescription description;
        /// <summary>
        /// Only read in this class: RemoveTestsCommand is enabled while the list holds items, and
        /// OnRemoveTestsExecute removes those tests.
        /// </summary>
        private readonly List<vmTestEdit> selectedTests = new List<vmTestEdit>();
        /// <summary>
        /// Parallel to description.Tests: each row wraps one TestDescription, and add and remove
        /// change both lists together.
        /// </summary>
        private readonly ObservableCollection<vmTestEdit> tests = new ObservableCollection<vmTestEdit>();
        /// <summary>
        /// Parallel to description.ReactionMixes, kept in step the same way as tests.
        /// </summary>
        private readonly ObservableCollection<vmReactionMixEdit> reactionMixes = new ObservableCollection<vmReactionMixEdit>();
        /// <summary>
        /// Loaded once in the constructor; groups added elsewhere later do not appear until the
        /// editor is reopened.
        /// </summary>
        private readonly List<MethodicCmptGroup> cmptGroups;
        private MethodicCmptGroup selectedCmptGroup;
        private readonly List<vmBiomaterialChoice> biomaterials;
        /// <summary>
        /// Все значения тестов из справочника
        /// </summary>
        private List<EnumerableValue> enumerableValues;

        #endregion

        /// <summary>
        /// The order matters: the description must exist before the display name and rows are
        /// built, and enumerableValues must be loaded before any vmTestEdit is created, because
        /// each test row receives that list.
        /// </summary>
        public vmMethodicEdit(Methodic methodic)
        {
            this.methodic = methodic;
            // The loaded description is the working copy; all later changes go into it until Save.
            description = MethodicController.Load(methodic);
            description.PropertyChanged += description_PropertyChanged;
            UpdateDisplayName();

            // One list shared by every test row; it is replaced only when
            // EventsManager_EnumerableValuesChanged fires.
            enumerableValues = EnumerableValue.All();
            foreach (TestDescription test in description.Tests)
            {
                tests.Add(new vmTestEdit(test, enumerableValues));
            }
            foreach (ReactionMixDescription mix in description.ReactionMixes)
            {
                reactionMixes.Add(new vmReactionMixEdit(mix));
            }
            cmptGroups = MethodicCmptGroup.All();
            // The description's group is matched by Id to an object from CmptGroups, so the
            // selection is an item of the list the view offers. The field is set instead of the
            // property so that loading does not call MethodicController.SetCmptGroup. If no group
            // has that Id, the selection stays null.
            selectedCmptGroup = cmptGroups.FirstOrDefault(o => o.Id == description.MethodicCmptGroup.Id);
            // Each biomaterial of the reference list becomes a choice row bound to the
            // description, which records whether the methodic uses it.
            biomaterials = Biomaterial.All().Select(o => new vmBiomaterialChoice(o, description)).ToList();

            // Removed in OnDispose; while subscribed, the manager holds a reference to this
            // editor.
            App.EventsManager.EnumerableValuesChanged += EventsManager_EnumerableValuesChanged;
            // Also subscribes FilterFunctionsChanged, which OnDispose removes as well.
            InitializeGraphsAndResults(); // graphs, result processing
            // Runs after the tests are loaded, because the biomaterial-test pairs offered to
            // matrices are built from Description.Tests.
            InitializeMatrices(); // matrices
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
        /// Группы совместимости, из которых выбирается группа методики
        /// </summary>
        public List<MethodicCmptGroup> CmptGroups
        {
            get { return cmptGroups; }
        }

        /// <summary>
        /// Группа совместимости методики; её модель прибора становится моделью прибора методики
        /// </summary>
        public MethodicCmptGroup SelectedCmptGroup
        {
            get { return selectedCmptGroup; }
            set
            {
                selectedCmptGroup = value;
                // SetCmptGroup changes the group on the description. ChannelDesignations reads the
                // device through that group, which is why it is notified as well.
                MethodicController.SetCmptGroup(description, value);
                OnPropertyChanged(o => o.SelectedCmptGroup);
                OnPropertyChanged(o => o.ChannelDesignations);
            }
        }

        /// <summary>
        /// Биоматериалы справочника с отметкой использования методикой
        /// </summary>
        public List<vmBiomaterialChoice> Biomaterials
        {
            get { return biomaterials; }
        }

        /// <summary>
        /// Тесты методики
        /// </summary>
        public ObservableCollection<vmTestEdit> Tests
        {
            get { return tests; }
        }

        /// <summary>
        /// Тесты, выделенные в таблице тестов
        /// </summary>
        public List<vmTestEdit> SelectedTests
        {
            get { return selectedTests; }
        }

        /// <summary>
        /// Реакционные смеси методики
        /// </summary>
        public ObservableCollection<vmReactionMixEdit> ReactionMixes
        {
            get { return reactionMixes; }
        }

        /// <summary>
        /// Обозначения каналов прибора методики (пусто, пока модель прибора неизвестна)
        /// </summary>
        public List<string> ChannelDesignations
        {
            get
            {
                DeviceModel device = description.MethodicCmptGroup.DeviceInfo;
                // Builds a new list on every read, in the order of the device model's channels.
                return device == null ? new List<string>() : device.Channels.Select(o => o.Designation).ToList();
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Добавление теста
        /// </summary>
        public ObjectRelayCommand AddTestCommand
        {
            get { return new ObjectRelayCommand(o => OnAddTestExecute()); }
        }

        /// <summary>
        /// Удаление тестов, выделенных в таблице
        /// </summary>
        public ObjectRelayCommand RemoveTestsCommand
        {
            // The CanExecute check reads selectedTests.Count at the time it is evaluated; each
            // read of the property creates a new command.
            get { return new ObjectRelayCommand(o => OnRemoveTestsExecute(), o => selectedTests.Count > 0); }
        }

        /// <summary>
        /// Добавление реакционной смеси
        /// </summary>
        public ObjectRelayCommand AddReactionMixCommand
        {
            get { return new ObjectRelayCommand(o => OnAddReactionMixExecute()); }
        }

        /// <summary>
        /// Удаление реакционной смеси (параметр - vmReactionMixEdit)
        /// </summary>
        public ObjectRelayCommand RemoveReactionMixCommand
        {
            // CanExecute accepts only a vmReactionMixEdit parameter, and the cast in
            // OnRemoveReactionMixExecute relies on this.
            get { return new ObjectRelayCommand(OnRemoveReactionMixExecute, o => o is vmReactionMixEdit); }
        }

        /// <summary>
        /// Сохранение методики
        /// </summary>
        public ObjectRelayCommand SaveCommand
        {
            get { return new ObjectRelayCommand(OnSaveExecute); }
        }

        #endregion

        #region Command handlers

        /// <summary>
        /// Новый тест получает временный отрицательный Id, чтобы каналы могли на него ссылаться;
        /// при сохранении он заменяется Id строки теста
        /// </summary>
        private void OnAddTestExecute()
        {
            // The new Id is always negative and below every existing Id. Ids {5, -1, -3}: the
            // minimum is -3, Math.Min(0, -3) = -3, and the result is -4. Ids {5, 7}: Math.Min(0,
            // 5) = 0, so the result is -1. With no tests, DefaultIfEmpty gives 0 and the result is
            // -1.
            long id = Math.Min(0, description.Tests.Select(o => o.Id).DefaultIfEmpty(0).Min()) - 1;
            TestDescription test = new TestDescription() { Id = id };
            description.Tests.Add(test);
            tests.Add(new vmTestEdit(test, enumerableValues));
        }

        /// <summary>
        /// Удаляет выделенные тесты; каналы, выявлявшие их, остаются без теста
        /// </summary>
        private void OnRemoveTestsExecute()
        {
            // Works on a copy, so changes to selectedTests during removal do not break the loop;
            // null entries are skipped.
            foreach (vmTestEdit test in selectedTests.Where(o => o != null).ToList())
            {
                foreach (vmReactionMixEdit mix in reactionMixes)
                {
                    // Only the channel's IdTest property changes, not the Channels collection, so
                    // it is fine to change it while enumerating the filtered channels.
                    foreach (vmChannelEdit channel in mix.Channels.Where(o => o.IdTest == test.Test.Id))
                    {
                        channel.IdTest = null;
                    }
                }
                // The test leaves both the description and the table; matrix choice pairs are
                // rebuilt by the Tests.CollectionChanged handler set up in InitializeMatrices.
                description.Tests.Remove(test.Test);
                tests.Remove(test);
            }
        }

        private void OnAddReactionMixExecute()
        {
            // The new mix starts with default values; the description and the view list gain it
            // together.
            ReactionMixDescription mix = new ReactionMixDescription();
            description.ReactionMixes.Add(mix);
            reactionMixes.Add(new vmReactionMixEdit(mix));
        }

        private void OnRemoveReactionMixExecute(object parameter)
        {
            vmReactionMixEdit mix = (vmReactionMixEdit)parameter;
            // The view model's Mix is the same object as the description entry, so Remove finds it
            // by reference.
            description.ReactionMixes.Remove(mix.Mix);
            reactionMixes.Remove(mix);
        }

        /// <summary>
        /// Записывает методику и сообщает открытым спискам об изменении методик
        /// </summary>
        private void OnSaveExecute(object parameter)
        {
            try
            {
                // Filter parameter values live only in the view rows until this copies them into
                // the description, so it must run before Save. The same goes for trimming the
                // matrices.
                StoreFilterFunctionParameterValues();
                CheckMatricesUserChanges();
                MethodicController.Save(methodic, description);
                // Reached only when Save does not throw, so open lists are told about a change
                // only after it has been written.
                App.EventsManager.SendMethodicsChanged(this);
            }
            catch (Exception ex)
            {
                // Any failure in storing, trimming or saving ends up here, and the change event is
                // not sent.
                new UnknownException(ex);
            }
        }

        #endregion

        #region Events

        void description_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Name1 drives the tab title; other description changes are ignored.
            if (e.PropertyName == "Name1")
            {
                UpdateDisplayName();
            }
        }

        /// <summary>
        /// Справочник значений тестов изменился: доступные значения тестов строятся заново
        /// </summary>
        void EventsManager_EnumerableValuesChanged(object sender, EventArgs e)
        {
            // The list is reloaded and passed to table tests and calculated tests alike, since
            // both kinds of row take the same value list.
            enumerableValues = EnumerableValue.All();
            foreach (vmTestEdit test in tests.Concat(calculatedTests))
            {
                test.RefreshValues(enumerableValues);
            }
        }

        protected override void OnDispose()
        {
            // Both App.EventsManager handlers are removed so the manager stops calling a closed
            // editor.
            App.EventsManager.EnumerableValuesChanged -= EventsManager_EnumerableValuesChanged;
            App.EventsManager.FilterFunctionsChanged -= EventsManager_FilterFunctionsChanged;
            base.OnDispose();
        }

        #endregion

        private void UpdateDisplayName()
        {
            // An empty or null Name1 shows the fixed title "Новая методика".
            DisplayName = String.IsNullOrEmpty(description.Name1) ? "Новая методика" : description.Name1;
        }

        #region Graphs and result processing

        private ObservableCollection<vmGraphEdit> graphs;
        private ObservableCollection<vmTestEdit> calculatedTests;
        /// <summary>
        /// -1 means that no graph tab is selected, which is the case when the methodic has no
        /// graphs.
        /// </summary>
        private int selectedGraphIndex = -1;
        private ObservableCollection<FilterFunction> filterFunctions;
        private FilterFunction selectedFilterFunction;
        private ObservableCollection<vmFilterFunctionParameterValue> filterFunctionParameterValues;
        /// <summary>
        /// Идёт перезагрузка списка функций фильтрации: выбор, сброшенный списком, не принимается
        /// </summary>
        private bool isLoadingFilterFunctions;

        private void InitializeGraphsAndResults()
        {
            graphs = new ObservableCollection<vmGraphEdit>();
            foreach (var graph in Description.Graphs)
            {
                // Each graph editor also receives the whole description.
                graphs.Add(new vmGraphEdit(graph, Description));
            }
            // The first graph is selected when there is one.
            selectedGraphIndex = graphs.Count > 0 ? 0 : -1;

            calculatedTests = new ObservableCollection<vmTestEdit>();
            foreach (TestDescription test in Description.ResultCalculationFunction.CalculatedTests)
            {
                // Calculated tests use the same value list as the test table, so
                // EventsManager_EnumerableValuesChanged refreshes them too.
                calculatedTests.Add(new vmTestEdit(test, enumerableValues));
            }

            filterFunctions = new ObservableCollection<FilterFunction>();
            filterFunctionParameterValues = new ObservableCollection<vmFilterFunctionParameterValue>();
            // Needs both collections above to exist, since it clears and fills them.
            LoadFilterFunctions();
            App.EventsManager.FilterFunctionsChanged += EventsManager_FilterFunctionsChanged;
        }

        /// <summary>
        /// Графики методики (по одному редактору на график)
        /// </summary>
        public ObservableCollection<vmGraphEdit> Graphs
        {
            get { return graphs; }
        }

        /// <summary>
        /// Номер выбранной вкладки графика. Номер сразу за последней вкладкой ("Добавить") создаёт новый график.
        /// </summary>
        public int SelectedGraphIndex
        {
            get { return selectedGraphIndex; }
            set
            {
                // An index equal to Count is the extra "add" tab. AddGraph selects the new graph
                // and raises the change itself, and the return keeps the add-tab index from being
                // stored.
                if (value == graphs.Count)
                {
                    AddGraph();
                    return;
                }
                selectedGraphIndex = value;
                OnPropertyChanged("SelectedGraphIndex");
            }
        }

        private void AddGraph()
        {
            // The search starts at Count + 1 and moves up past designations already taken. With G1
            // and G3 (Count 2), it starts at 3, finds G3 taken, and gives G4. With no graphs it
            // gives G1.
            int number = Description.Graphs.Count + 1;
            while (Description.Graphs.Any(o => o.Designation == String.Format("G{0}", number)))
            {
                number++;
            }
            var graph = new GraphDescription { Designation = String.Format("G{0}", number) };
            Description.Graphs.Add(graph);
            graphs.Add(new vmGraphEdit(graph, Description));
            // The new graph is the last tab, so it becomes the selection.
            selectedGraphIndex = graphs.Count - 1;
            OnPropertyChanged("SelectedGraphIndex");
        }

        #region Функция расчёта результатов

        /// <summary>
        /// Рассчитываемые исследования (строки как в таблице исследований, с возможными значениями)
        /// </summary>
        public ObservableCollection<vmTestEdit> CalculatedTests
        {
            get { return calculatedTests; }
        }

        public ObjectRelayCommand AddCalculatedTestCommand
        {
            get { return new ObjectRelayCommand(OnAddCalculatedTestExecute); }
        }

        private void OnAddCalculatedTestExecute(object obj)
        {
            // Unlike OnAddTestExecute, no temporary Id is given here.
            TestDescription test = new TestDescription();
            Description.ResultCalculationFunction.CalculatedTests.Add(test);
            calculatedTests.Add(new vmTestEdit(test, enumerableValues));
        }

        public RelayCommand<System.Collections.IEnumerable> DelCalculatedTestsCommand
        {
            get { return new RelayCommand<System.Collections.IEnumerable>(OnDelCalculatedTestsExecute, IsAnySelected); }
        }

        private void OnDelCalculatedTestsExecute(System.Collections.IEnumerable selected)
        {
            // The selection is copied first because removing rows changes the bound selection.
            foreach (vmTestEdit test in selected.OfType<vmTestEdit>().ToList())
            {
                Description.ResultCalculationFunction.CalculatedTests.Remove(test.Test);
                calculatedTests.Remove(test);
            }
        }

        public ObjectRelayCommand AddCalculatedResultCommand
        {
            // Calculated results have no view-model list; the row goes straight into the
            // description collection.
            get { return new ObjectRelayCommand(o => Description.ResultCalculationFunction.CalculatedResults.Add(new ResultCalculationFunctionResultDescription())); }
        }

        public RelayCommand<System.Collections.IEnumerable> DelCalculatedResultsCommand
        {
            get
            {
                return new RelayCommand<System.Collections.IEnumerable>(
                    o => RemoveSelected(Description.ResultCalculationFunction.CalculatedResults, o), IsAnySelected);
            }
        }

        private static bool IsAnySelected(System.Collections.IEnumerable selected)
        {
            // True when the selection is non-null and yields at least one element; only the first
            // element is read.
            return selected != null && selected.GetEnumerator().MoveNext();
        }

        /// <summary>
        /// Удаляет выделенные строки; выделение копируется заранее, так как оно меняется при удалении
        /// </summary>
        private static void RemoveSelected<T>(ObservableCollection<T> items, System.Collections.IEnumerable selected) where T : class
        {
            foreach (T item in selected.OfType<T>().ToList())
            {
                items.Remove(item);
            }
        }

        /// <summary>
        /// Сгенерировать код функции расчёта в выбранную папку
        /// </summary>
        public ObjectRelayCommand GenerateCodeCommand
        {
            get { return new ObjectRelayCommand(OnGenerateCodeExecute); }
        }

        private void OnGenerateCodeExecute(object obj)
        {
            try
            {
                // On cancel nothing is generated.
                if (App.AppFolderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Calculator.vb пишется, только если его в папке ещё нет: в нём код пользователя
                    string path = App.AppFolderBrowserDialog.SelectedPath;
                    // The whole biomaterial reference list is passed, not only the methodic's
                    // biomaterials.
                    MethodicConstructor.CodeGeneration.CalcFunctionCodeGenerator.GenerateCode(Description,
                        new ObservableCollection<Biomaterial>(Biomaterial.All()),
                        path, !System.IO.File.Exists(String.Format(@"{0}\Calculator.vb", path)));
                }
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }

        #endregion

        #region Функция фильтрации

        /// <summary>
        /// Функции фильтрации для выбора (первый элемент null - без функции)
        /// </summary>
        public ObservableCollection<FilterFunction> FilterFunctions
        {
            get { return filterFunctions; }
        }

        /// <summary>
        /// Функция фильтрации методики (Methodic.IdFilterFunction)
        /// </summary>
        public FilterFunction SelectedFilterFunction
        {
            get { return selectedFilterFunction; }
            set
            {
                // While the list reloads, clearing it can push a null selection from the view.
                // Ignoring it here keeps Methodic.IdFilterFunction from being erased.
                if (isLoadingFilterFunctions)
                    return;
                selectedFilterFunction = value;
                // The choice is stored on the methodic entity, not on the description.
                Methodic.IdFilterFunction = value == null ? (long?)null : value.Id;
                // The parameter rows change with the function; values already typed are carried
                // over by Id.
                RebuildFilterFunctionParameterValues();
                OnPropertyChanged("SelectedFilterFunction");
            }
        }

        /// <summary>
        /// Значения параметров выбранной функции фильтрации
        /// </summary>
        public ObservableCollection<vmFilterFunctionParameterValue> FilterFunctionParameterValues
        {
            get { return filterFunctionParameterValues; }
        }

        private void EventsManager_FilterFunctionsChanged(object sender, EventArgs e)
        {
            LoadFilterFunctions();
        }

        private void LoadFilterFunctions()
        {
            // The flag is reset in finally, so selection keeps working even if loading the
            // functions throws.
            isLoadingFilterFunctions = true;
            try
            {
                // The field, not the property, is reset, so Methodic.IdFilterFunction keeps its
                // value. If no loaded function has that Id, the selection stays null.
                selectedFilterFunction = null;
                filterFunctions.Clear();
                // The leading null entry is the "no function" choice.
                filterFunctions.Add(null);
                foreach (var function in FilterFunction.All())
                {
                    filterFunctions.Add(function);
                    // A methodic with no filter function has a null IdFilterFunction, which
                    // matches no function.
                    if (function.Id == Methodic.IdFilterFunction)
                        selectedFilterFunction = function;
                }
            }
            finally
            {
                isLoadingFilterFunctions = false;
            }
            // Runs after the flag is cleared, so rows for the selected function are built and the
            // view is told about the selection.
            RebuildFilterFunctionParameterValues();
            OnPropertyChanged("SelectedFilterFunction");
        }

        /// <summary>
        /// Строки значений параметров выбранной функции. Значение параметра берётся из строк,
        /// бывших до того, иначе из описания методики, иначе новое (0).
        /// </summary>
        private void RebuildFilterFunctionParameterValues()
        {
            // The current rows come first and the description's stored values after them, so Find
            // takes a typed value over the saved one. For example, if row P1 = 5 and the
            // description holds P1 = 2, the result is 5.
            var knownValues = new List<FilterFunctionParameterValueDescription>();
            foreach (var row in filterFunctionParameterValues)
            {
                knownValues.Add(row.ParameterValue);
            }
            knownValues.AddRange(Description.FilterFunctionParameterValues);

            // Cleared only after the old values have been collected above.
            filterFunctionParameterValues.Clear();
            // With no function the list stays empty, and StoreFilterFunctionParameterValues then
            // clears the description's values on save.
            if (selectedFilterFunction == null)
                return;

            foreach (var parameter in selectedFilterFunction.FilterFunctionParameters)
            {
                var value = knownValues.Find(o => o.IdFilterFunctionParameter == parameter.Id);
                if (value == null)
                {
                    value = new FilterFunctionParameterValueDescription { IdFilterFunctionParameter = parameter.Id };
                }
                // The designation is always taken from the current parameter definition, even for
                // values that already existed.
                value.Designation = parameter.Designation;
                filterFunctionParameterValues.Add(new vmFilterFunctionParameterValue(value, parameter));
            }
        }

        /// <summary>
        /// Записывает значения параметров выбранной функции фильтрации в описание методики (перед сохранением)
        /// </summary>
        public void StoreFilterFunctionParameterValues()
        {
            // Only the selected function's parameters are kept; values for other functions are
            // dropped from the description.
            Description.FilterFunctionParameterValues.Clear();
            foreach (var row in filterFunctionParameterValues)
            {
                Description.FilterFunctionParameterValues.Add(row.ParameterValue);
            }
        }

        #endregion

        #endregion

        #region Matrices

        /// <summary>
        /// A single collection shared by every matrix view model; it is refilled in place so they
        /// all see changes.
        /// </summary>
        private readonly ObservableCollection<MatrixBiomaterialTestDescription> matrixBiomaterialTestsForChoose = new ObservableCollection<MatrixBiomaterialTestDescription>();
        private readonly ObservableCollection<vmReagentMatrixEdit> reagentMatrices = new ObservableCollection<vmReagentMatrixEdit>();
        private readonly ObservableCollection<vmSampleMatrixEdit> sampleMatrices = new ObservableCollection<vmSampleMatrixEdit>();
        /// <summary>
        /// -1 means that no matrix is selected; the same holds for the sample index below.
        /// </summary>
        private int selectedReagentMatrixIndex = -1;
        private int selectedSampleMatrixIndex = -1;

        /// <summary>
        /// Реагентные матрицы методики
        /// </summary>
        public ObservableCollection<vmReagentMatrixEdit> ReagentMatrices
        {
            get { return reagentMatrices; }
        }

        /// <summary>
        /// Пробирные матрицы методики
        /// </summary>
        public ObservableCollection<vmSampleMatrixEdit> SampleMatrices
        {
            get { return sampleMatrices; }
        }

        /// <summary>
        /// Выбранная реагентная матрица; номер после последней добавляет новую матрицу
        /// </summary>
        public int SelectedReagentMatrixIndex
        {
            get { return selectedReagentMatrixIndex; }
            set
            {
                // An index equal to Count adds a matrix, and the index AddMatrix returns becomes
                // the selection. With 2 matrices, index 2 adds "Матрица 3" at index 2.
                selectedReagentMatrixIndex = value == reagentMatrices.Count ? AddMatrix(Description.ReagentMatrices, reagentMatrices, false) : value;
                OnPropertyChanged("SelectedReagentMatrixIndex");
            }
        }

        /// <summary>
        /// Выбранная пробирная матрица; номер после последней добавляет новую матрицу
        /// </summary>
        public int SelectedSampleMatrixIndex
        {
            get { return selectedSampleMatrixIndex; }
            set
            {
                selectedSampleMatrixIndex = value == sampleMatrices.Count ? AddMatrix(Description.SampleMatrices, sampleMatrices, true) : value;
                OnPropertyChanged("SelectedSampleMatrixIndex");
            }
        }

        /// <summary>
        /// Убирает из каждой матрицы строки, изменённые вручную, но совпадающие с автозаполнением; вызывается перед сохранением
        /// </summary>
        public void CheckMatricesUserChanges()
        {
            foreach (vmReagentMatrixEdit matrixEdit in reagentMatrices)
            {
                matrixEdit.CheckUserChanges();
            }
            foreach (vmSampleMatrixEdit matrixEdit in sampleMatrices)
            {
                matrixEdit.CheckUserChanges();
            }
        }

        /// <summary>
        /// Модели представления матриц методики; исследования по биоматериалам для выбора следуют за биоматериалами и исследованиями методики
        /// </summary>
        private void InitializeMatrices()
        {
            FillMatrixBiomaterialTestsForChoose();
            // The pairs are rebuilt on every change to the methodic's biomaterials or tests.
            Description.Biomaterials.CollectionChanged += delegate { FillMatrixBiomaterialTestsForChoose(); };
            Description.Tests.CollectionChanged += delegate { FillMatrixBiomaterialTestsForChoose(); };
            foreach (ResultInterpretationMatrixDescription matrix in Description.ReagentMatrices)
            {
                reagentMatrices.Add(CreateMatrixEdit(matrix, false));
            }
            foreach (ResultInterpretationMatrixDescription matrix in Description.SampleMatrices)
            {
                // The cast holds because CreateMatrixEdit returns a vmSampleMatrixEdit whenever
                // isSample is true.
                sampleMatrices.Add((vmSampleMatrixEdit)CreateMatrixEdit(matrix, true));
            }
            // The first matrix of each kind is selected when there is one.
            selectedReagentMatrixIndex = reagentMatrices.Count > 0 ? 0 : -1;
            selectedSampleMatrixIndex = sampleMatrices.Count > 0 ? 0 : -1;
        }

        /// <summary>
        /// Все пары биоматериал - исследование методики
        /// </summary>
        private void FillMatrixBiomaterialTestsForChoose()
        {
            // Cleared and refilled rather than replaced, because the matrix view models keep this
            // collection instance.
            matrixBiomaterialTestsForChoose.Clear();
            foreach (BiomaterialDescription biomaterial in Description.Biomaterials)
            {
                foreach (TestDescription test in Description.Tests)
                {
                    // Every biomaterial is paired with every test, grouped by biomaterial. For
                    // example, 2 biomaterials and 3 tests give 6 pairs.
                    matrixBiomaterialTestsForChoose.Add(new MatrixBiomaterialTestDescription() { Biomaterial = biomaterial, Test = test });
                }
            }
        }

        /// <summary>
        /// Модель представления матрицы. Значения прибора в источниках загруженной матрицы - свои объекты;
        /// они заменяются значениями модели прибора с тем же обозначением (для точки или для запуска), чтобы их можно было выбрать в списке
        /// </summary>
        private vmReagentMatrixEdit CreateMatrixEdit(ResultInterpretationMatrixDescription matrix, bool isSample)
        {
            // With no device model (no group device), loaded sources keep their own value objects.
            DeviceModel device = Description.MethodicCmptGroup.DeviceInfo;
            foreach (ResultIntepretationMatrixSourceDescription source in matrix.SourceData)
            {
                if (device != null && source.DeviceValue != null)
                {
                    string designation = source.DeviceValue.Designation;
                    // IsForEachPoint selects whether the lookup uses the device's per-point values
                    // or its per-run values.
                    List<DeviceMeasuredValueDescription> values = source.DeviceValue.IsForEachPoint ? device.MeasuredValuesForPoint : device.MeasuredValuesForRun;
                    DeviceMeasuredValueDescription value = values.Find(o => o.Designation == designation);
                    // If the device has no value with that designation, the loaded object stays
                    // unchanged.
                    if (value != null)
                    {
                        source.DeviceValue = value;
                    }
                }
            }
            if (isSample)
            {
                return new vmSampleMatrixEdit(matrix, Description, matrixBiomaterialTestsForChoose);
            }
            return new vmReagentMatrixEdit(matrix, Description, matrixBiomaterialTestsForChoose);
        }

        /// <summary>
        /// Добавляет матрицу "Матрица N" и её модель представления; возвращает её номер
        /// </summary>
        private int AddMatrix(ObservableCollection<ResultInterpretationMatrixDescription> matrices, System.Collections.IList matrixEdits, bool isSample)
        {
            // The number is Count + 1, so with 2 matrices the new one is named "Матрица 3".
            ResultInterpretationMatrixDescription matrix = new ResultInterpretationMatrixDescription() { Name = String.Format("Матрица {0}", matrices.Count + 1) };
            matrices.Add(matrix);
            // IList.Add returns the index of the added view model, and that index becomes the
            // selection.
            return matrixEdits.Add(CreateMatrixEdit(matrix, isSample));
        }

        #endregion
    }
}
