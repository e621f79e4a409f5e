// Stand-in for the FunctionsManager library: the main window view model (menu ribbon and workspace tabs).
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using ControlLibrary.RibbonControls.SourceRibbon;
using FunctionsManager.Functions;
using FunctionsManager.Menu;
using Utilities.MVVM;

namespace FunctionsManager
{
    /// <summary>
    /// Модель представления главного окна
    /// </summary>
    public class vmMain : ViewModelBase
    {
        private readonly UserMenu menu;
        private readonly ObservableCollection<IMultiViewWorkspace> workspaces = new ObservableCollection<IMultiViewWorkspace>();
        private string displayName;
        private object content;

        public event EventHandler RequestClose;

        public vmMain(UserMenu menu, string displayName)
        {
            this.menu = menu;
            this.displayName = displayName;
            workspaces.CollectionChanged += Workspaces_CollectionChanged;
        }

        #region Properties

        public string DisplayName
        {
            get { return displayName; }
        }

        /// <summary>
        /// Открытые рабочие области (вкладки)
        /// </summary>
        public ObservableCollection<IMultiViewWorkspace> Workspaces
        {
            get { return workspaces; }
        }

        /// <summary>
        /// Содержимое главного окна: лента и вкладки рабочих областей
        /// </summary>
        public object Content
        {
            get
            {
                if (content == null)
                {
                    content = CreateView();
                }
                return content;
            }
        }

        #endregion

        #region Workspaces

        /// <summary>
        /// Открывает рабочую область и делает её активной
        /// </summary>
        public void AddActiveWorkspace(IMultiViewWorkspace workspace)
        {
            workspaces.Add(workspace);
            SetActiveWorkspace(workspace);
        }

        /// <summary>
        /// Открытая рабочая область типа T, null если такой нет
        /// </summary>
        public T GetWorkspace<T>() where T : class, IMultiViewWorkspace
        {
            foreach (IMultiViewWorkspace workspace in workspaces)
            {
                var found = workspace as T;
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Делает открытую рабочую область активной вкладкой
        /// </summary>
        public void SetActiveWorkspace(IMultiViewWorkspace workspace)
        {
            CollectionViewSource.GetDefaultView(workspaces).MoveCurrentTo(workspace);
        }

        private void Workspaces_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (IMultiViewWorkspace workspace in e.NewItems)
                {
                    workspace.RequestClose += Workspace_RequestClose;
                }
            }
            if (e.OldItems != null)
            {
                foreach (IMultiViewWorkspace workspace in e.OldItems)
                {
                    workspace.RequestClose -= Workspace_RequestClose;
                }
            }
        }

        private void Workspace_RequestClose(object sender, EventArgs e)
        {
            workspaces.Remove((IMultiViewWorkspace) sender);
        }

        /// <summary>
        /// Выполняет функцию меню: действие, либо открытие (активацию) рабочей области
        /// </summary>
        private void RunFunction(VisualFunction function)
        {
            var customAction = function as CustomActionVisualFunction;
            if (customAction != null)
            {
                customAction.Run();
                return;
            }
            if (function.WorkspaceType != null)
            {
                foreach (IMultiViewWorkspace workspace in workspaces)
                {
                    if (workspace.GetType() == function.WorkspaceType)
                    {
                        SetActiveWorkspace(workspace);
                        return;
                    }
                }
            }
            AddActiveWorkspace(function.CreateWorkspace());
        }

        #endregion

        #region View

        private FrameworkElement CreateView()
        {
            var ribbon = CreateRibbon();
            var tabs = new TabControl { IsSynchronizedWithCurrentItem = true };
            tabs.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Workspaces") { Source = this });
            tabs.ItemTemplate = CreateHeaderTemplate();
            var contentFactory = new FrameworkElementFactory(typeof(ContentPresenter));
            contentFactory.SetBinding(ContentPresenter.ContentProperty, new Binding("Content"));
            tabs.ContentTemplate = new DataTemplate { VisualTree = contentFactory };

            var panel = new DockPanel();
            DockPanel.SetDock(ribbon, Dock.Top);
            panel.Children.Add(ribbon);
            panel.Children.Add(tabs);
            return panel;
        }

        /// <summary>
        /// Заголовок вкладки: имя рабочей области и кнопка закрытия
        /// </summary>
        private static DataTemplate CreateHeaderTemplate()
        {
            var text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetBinding(TextBlock.TextProperty, new Binding("DisplayName"));
            text.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);

            var close = new FrameworkElementFactory(typeof(Button));
            close.SetValue(ContentControl.ContentProperty, "✕");
            close.SetValue(FrameworkElement.ToolTipProperty, "Закрыть");
            close.SetValue(FrameworkElement.MarginProperty, new Thickness(5, 0, 0, 0));
            close.SetValue(Control.PaddingProperty, new Thickness(3, 0, 3, 0));
            close.SetBinding(Button.CommandProperty, new Binding("CloseCommand"));

            var panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            panel.AppendChild(text);
            panel.AppendChild(close);
            return new DataTemplate { VisualTree = panel };
        }

        /// <summary>
        /// Лента: вкладка на группу меню, группа кнопок на подгруппу, кнопка на зарегистрированную функцию
        /// </summary>
        private Ribbon CreateRibbon()
        {
            var ribbon = new Ribbon();
            foreach (UserMenuGroup group in menu.Groups)
            {
                var tab = new RibbonTab { Header = group.DisplayName };
                foreach (UserMenuSubGroup subGroup in group.SubGroups)
                {
                    var ribbonGroup = new RibbonGroup { Header = subGroup.DisplayName };
                    foreach (UserMenuItem item in subGroup.Items)
                    {
                        VisualFunction function = FunctionManager.GetFunction(item.SystemName);
                        if (function != null)
                        {
                            ribbonGroup.Items.Add(CreateButton(function, item.ItemType));
                        }
                    }
                    tab.Items.Add(ribbonGroup);
                }
                ribbon.Items.Add(tab);
            }
            return ribbon;
        }

        private RibbonButton CreateButton(VisualFunction function, MenuItemType itemType)
        {
            bool isLarge = itemType == MenuItemType.Button;
            var button = new RibbonButton
            {
                Label = function.Name,
                SmallImageSource = LoadImage(function.PathToSmallPic),
                ControlSizeDefinition = new RibbonControlSizeDefinition
                {
                    ImageSize = isLarge ? RibbonImageSize.Large : RibbonImageSize.Small,
                    IsLabelVisible = true
                }
            };
            if (isLarge)
            {
                button.LargeImageSource = LoadImage(function.PathToLargePic);
            }
            button.Click += (sender, e) => RunFunction(function);
            return button;
        }

        /// <summary>
        /// Картинка из ресурсов запускаемой сборки по пути относительно неё
        /// </summary>
        private static BitmapImage LoadImage(Uri path)
        {
            if (path == null)
            {
                return null;
            }
            string assemblyName = Assembly.GetEntryAssembly().GetName().Name;
            return new BitmapImage(new Uri(String.Format("pack://application:,,,/{0};component/{1}", assemblyName, path.OriginalString)));
        }

        #endregion
    }
}
