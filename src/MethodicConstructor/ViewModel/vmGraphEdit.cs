/*
 * View model for editing the component list of a graph description. One command appends a new
 * empty GraphComponentDescription to graph.Components. The other removes every
 * GraphComponentDescription found in a supplied collection and ignores items of other types. Both
 * raise a change notification for Graph afterwards so bound views refresh.
 */
using System;
using MethodicDescriptionLib;
using Utilities.MVVM;
using CommonLib;
using MethodicConstructor.View;
using System.Collections;
using System.Collections.Generic;

namespace MethodicConstructor.ViewModel
{
    public class vmGraphEdit : MultiViewWorkspace<viewGraphEdit>
    {
        #region Фиелды

        private MethodicDescription methodic;
        private GraphDescription graph; // Граф

        #endregion Фиелды

        #region Конструктор

        public vmGraphEdit(
            GraphDescription graph,
            MethodicDescription methodic
            )
        {
            Graph = graph;
            this.methodic = methodic;
        }

        #endregion Конструктор

        #region Свойства

        public GraphDescription Graph
        {
            get { return graph; }
            set { graph = value; }
        }

        #endregion
        #region Команды

        #region Добавить компоненту

        public ObjectRelayCommand AddComponentCommand
        {
            get
            {
                // A new command object is created on every read of this property. It can execute
                // only while graph is non-null.
                return new ObjectRelayCommand(OnAddComponentExecute, OnAddComponentCanExecute);
            }
        }

        protected void OnAddComponentExecute(object obj)
        {
            try
            {
                graph.Components.Add(new GraphComponentDescription());

            }
            catch (Exception ex)
            {
                // A failure while adding is handed to CommonLib.UnknownException rather than
                // rethrown, so the change notification below still runs.
                new CommonLib.UnknownException(ex);
            }

            OnPropertyChanged("Graph");
        }

        protected bool OnAddComponentCanExecute(object obj)
        {
            return !(graph == null);
        }

        #endregion Добавить компоненту

        #region Удалить компоненты

        public RelayCommand<IEnumerable> DelComponentsCommand
        {
            get
            {
                return new RelayCommand<IEnumerable>(OnDelComponentsExecute, OnDelComponentsCanExecute);
            }
        }

        protected void OnDelComponentsExecute(IEnumerable components)
        {
            if (components != null)
            {
                // Matches are first copied to a separate list, so graph.Components is not modified
                // while the supplied collection is still being enumerated; that collection may be
                // the same list or a view over it.
                var componentsToRemove = new List<GraphComponentDescription>();
                foreach (var c in components)
                {
                    var component = c as GraphComponentDescription;
                    if (component != null)
                    {
                        componentsToRemove.Add(component);
                    }
                }

                // Удалить компоненты
                foreach (var c in componentsToRemove)
                {
                    graph.Components.Remove(c);
                }
            }

            OnPropertyChanged("Graph");
        }

        /// <summary>
        /// Enabled as soon as the collection yields one GraphComponentDescription. A null
        /// collection, an empty one, or one holding only other types disables it.
        /// </summary>
        protected bool OnDelComponentsCanExecute(IEnumerable components)
        {
            if (components == null)
                return false;

            foreach (var c in components)
            {
                var component = c as GraphComponentDescription;
                if (component != null)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion Удалить компоненты

        #endregion
    }
}
