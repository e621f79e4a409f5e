// Stand-in for the Utilities library: a workspace (a tab of the main window) whose content is a view
// bound to it, and which can show another workspace's content in its place for a while.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace Utilities.MVVM
{
    /// <summary>
    /// Рабочая область главного окна
    /// </summary>
    public interface IMultiViewWorkspace
    {
        string DisplayName { get; }
        object Content { get; }
        ICommand CloseCommand { get; }
        event EventHandler RequestClose;
    }

    /// <summary>
    /// Рабочая область, отображаемая представлением TView
    /// </summary>
    public class MultiViewWorkspace<TView> : ViewModelBase, IMultiViewWorkspace where TView : FrameworkElement, new()
    {
        private string displayName;
        private object content;
        private readonly Stack<KeyValuePair<object, INotifyPropertyChanged>> previousContents = new Stack<KeyValuePair<object, INotifyPropertyChanged>>();
        private INotifyPropertyChanged shownWorkspace;

        public event EventHandler RequestClose;

        public string DisplayName
        {
            get { return displayName; }
            set
            {
                displayName = value;
                OnPropertyChanged("DisplayName");
            }
        }

        /// <summary>
        /// Текущее содержимое: представление TView, либо содержимое рабочей области, показанной вместо него
        /// </summary>
        public object Content
        {
            get
            {
                if (content == null)
                {
                    content = new TView { DataContext = this };
                }
                return content;
            }
        }

        public ICommand CloseCommand
        {
            get { return new ObjectRelayCommand(o => Close()); }
        }

        /// <summary>
        /// Показывает содержимое другой рабочей области вместо текущего (и следует за его сменой)
        /// </summary>
        protected void ChangeContent(IMultiViewWorkspace workspace)
        {
            previousContents.Push(new KeyValuePair<object, INotifyPropertyChanged>(Content, shownWorkspace));
            Show(workspace.Content, workspace as INotifyPropertyChanged);
        }

        /// <summary>
        /// Возвращает содержимое, бывшее до последнего ChangeContent
        /// </summary>
        protected void RestorePreviousContent()
        {
            if (previousContents.Count > 0)
            {
                var previous = previousContents.Pop();
                Show(previous.Key, previous.Value);
            }
        }

        private void Show(object newContent, INotifyPropertyChanged workspace)
        {
            if (shownWorkspace != null)
            {
                shownWorkspace.PropertyChanged -= shownWorkspace_PropertyChanged;
            }
            shownWorkspace = workspace;
            if (shownWorkspace != null)
            {
                shownWorkspace.PropertyChanged += shownWorkspace_PropertyChanged;
            }
            content = newContent;
            OnPropertyChanged("Content");
        }

        private void shownWorkspace_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Content")
            {
                content = ((IMultiViewWorkspace) sender).Content;
                OnPropertyChanged("Content");
            }
        }

        private void Close()
        {
            OnDispose();
            var handler = RequestClose;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Вызывается при закрытии рабочей области
        /// </summary>
        protected virtual void OnDispose()
        {
        }
    }
}
