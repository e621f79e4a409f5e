// Stand-in for the Utilities library: a workspace (a tab of the main window) whose content is a view
// bound to it, and which can show another workspace's view in its place for a while.
using System;
using System.Collections.Generic;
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
        private readonly Stack<object> previousContents = new Stack<object>();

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
        /// Показывает содержимое другой рабочей области вместо текущего
        /// </summary>
        protected void ChangeContent(IMultiViewWorkspace workspace)
        {
            previousContents.Push(Content);
            content = workspace.Content;
            OnPropertyChanged("Content");
        }

        /// <summary>
        /// Возвращает содержимое, бывшее до последнего ChangeContent
        /// </summary>
        protected void RestorePreviousContent()
        {
            if (previousContents.Count > 0)
            {
                content = previousContents.Pop();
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
