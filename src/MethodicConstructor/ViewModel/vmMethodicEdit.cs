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
            InitializeGraphsAndResults(); // graphs, result processing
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

        #region Graphs and result processing

        private System.Collections.ObjectModel.ObservableCollection<vmGraphEdit> graphs;
        private int selectedGraphIndex = -1;
        private System.Collections.ObjectModel.ObservableCollection<FilterFunction> filterFunctions;
        private FilterFunction selectedFilterFunction;
        private System.Collections.ObjectModel.ObservableCollection<vmFilterFunctionParameterValue> filterFunctionParameterValues;
        /// <summary>
        /// Идёт перезагрузка списка функций фильтрации: выбор, сброшенный списком, не принимается
        /// </summary>
        private bool isLoadingFilterFunctions;

        private void InitializeGraphsAndResults()
        {
            graphs = new System.Collections.ObjectModel.ObservableCollection<vmGraphEdit>();
            foreach (var graph in Description.Graphs)
            {
                graphs.Add(new vmGraphEdit(graph, Description));
            }
            selectedGraphIndex = graphs.Count > 0 ? 0 : -1;

            filterFunctions = new System.Collections.ObjectModel.ObservableCollection<FilterFunction>();
            filterFunctionParameterValues = new System.Collections.ObjectModel.ObservableCollection<vmFilterFunctionParameterValue>();
            LoadFilterFunctions();
            App.EventsManager.FilterFunctionsChanged += EventsManager_FilterFunctionsChanged;
        }

        /// <summary>
        /// Графики методики (по одному редактору на график)
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<vmGraphEdit> Graphs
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
            int number = Description.Graphs.Count + 1;
            while (IsGraphDesignationUsed(String.Format("G{0}", number)))
            {
                number++;
            }
            var graph = new GraphDescription { Designation = String.Format("G{0}", number) };
            Description.Graphs.Add(graph);
            graphs.Add(new vmGraphEdit(graph, Description));
            selectedGraphIndex = graphs.Count - 1;
            OnPropertyChanged("SelectedGraphIndex");
        }

        private bool IsGraphDesignationUsed(string designation)
        {
            foreach (var graph in Description.Graphs)
            {
                if (graph.Designation == designation)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Удалить график (параметр - его vmGraphEdit)
        /// </summary>
        public RelayCommand<vmGraphEdit> DelGraphCommand
        {
            get { return new RelayCommand<vmGraphEdit>(OnDelGraphExecute, o => o != null); }
        }

        private void OnDelGraphExecute(vmGraphEdit graphEdit)
        {
            Description.Graphs.Remove(graphEdit.Graph);
            graphs.Remove(graphEdit);
        }

        #region Функция расчёта результатов

        public ObjectRelayCommand AddCalculatedTestCommand
        {
            get { return new ObjectRelayCommand(o => Description.ResultCalculationFunction.CalculatedTests.Add(new TestDescription())); }
        }

        public RelayCommand<System.Collections.IEnumerable> DelCalculatedTestsCommand
        {
            get
            {
                return new RelayCommand<System.Collections.IEnumerable>(
                    o => RemoveSelected(Description.ResultCalculationFunction.CalculatedTests, o), IsAnySelected);
            }
        }

        public ObjectRelayCommand AddCalculatedResultCommand
        {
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
            return selected != null && selected.GetEnumerator().MoveNext();
        }

        /// <summary>
        /// Удаляет выделенные строки; выделение копируется заранее, так как оно меняется при удалении
        /// </summary>
        private static void RemoveSelected<T>(System.Collections.ObjectModel.ObservableCollection<T> items, System.Collections.IEnumerable selected) where T : class
        {
            var removed = new List<T>();
            foreach (var o in selected)
            {
                var item = o as T;
                if (item != null)
                    removed.Add(item);
            }
            foreach (var item in removed)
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
                if (App.AppFolderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    MethodicConstructor.CodeGeneration.CalcFunctionCodeGenerator.GenerateCode(Description,
                        new System.Collections.ObjectModel.ObservableCollection<Biomaterial>(Biomaterial.All()),
                        App.AppFolderBrowserDialog.SelectedPath, true);
                }
            }
            catch (Exception ex)
            {
                new CommonLib.UnknownException(ex);
            }
        }

        #endregion

        #region Функция фильтрации

        /// <summary>
        /// Функции фильтрации для выбора (первый элемент null - без функции)
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<FilterFunction> FilterFunctions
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
                if (isLoadingFilterFunctions)
                    return;
                selectedFilterFunction = value;
                Methodic.IdFilterFunction = value == null ? (long?)null : value.Id;
                RebuildFilterFunctionParameterValues();
                OnPropertyChanged("SelectedFilterFunction");
            }
        }

        /// <summary>
        /// Значения параметров выбранной функции фильтрации
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<vmFilterFunctionParameterValue> FilterFunctionParameterValues
        {
            get { return filterFunctionParameterValues; }
        }

        private void EventsManager_FilterFunctionsChanged(object sender, EventArgs e)
        {
            LoadFilterFunctions();
        }

        private void LoadFilterFunctions()
        {
            isLoadingFilterFunctions = true;
            try
            {
                selectedFilterFunction = null;
                filterFunctions.Clear();
                filterFunctions.Add(null);
                foreach (var function in FilterFunction.All())
                {
                    filterFunctions.Add(function);
                    if (function.Id == Methodic.IdFilterFunction)
                        selectedFilterFunction = function;
                }
            }
            finally
            {
                isLoadingFilterFunctions = false;
            }
            RebuildFilterFunctionParameterValues();
            OnPropertyChanged("SelectedFilterFunction");
        }

        /// <summary>
        /// Строки значений параметров выбранной функции. Значение параметра берётся из строк,
        /// бывших до того, иначе из описания методики, иначе новое (0).
        /// </summary>
        private void RebuildFilterFunctionParameterValues()
        {
            var knownValues = new List<FilterFunctionParameterValueDescription>();
            foreach (var row in filterFunctionParameterValues)
            {
                knownValues.Add(row.ParameterValue);
            }
            knownValues.AddRange(Description.FilterFunctionParameterValues);

            filterFunctionParameterValues.Clear();
            if (selectedFilterFunction == null)
                return;

            foreach (var parameter in selectedFilterFunction.FilterFunctionParameters)
            {
                var value = knownValues.Find(o => o.IdFilterFunctionParameter == parameter.Id);
                if (value == null)
                {
                    value = new FilterFunctionParameterValueDescription { IdFilterFunctionParameter = parameter.Id };
                }
                value.Designation = parameter.Designation;
                filterFunctionParameterValues.Add(new vmFilterFunctionParameterValue(value, parameter));
            }
        }

        /// <summary>
        /// Записывает значения параметров выбранной функции фильтрации в описание методики (перед сохранением)
        /// </summary>
        public void StoreFilterFunctionParameterValues()
        {
            Description.FilterFunctionParameterValues.Clear();
            foreach (var row in filterFunctionParameterValues)
            {
                Description.FilterFunctionParameterValues.Add(row.ParameterValue);
            }
        }

        #endregion

        protected override void OnDispose()
        {
            App.EventsManager.FilterFunctionsChanged -= EventsManager_FilterFunctionsChanged;
            base.OnDispose();
        }

        #endregion
    }
}
