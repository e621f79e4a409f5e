// Stand-in for the ControlLibrary library: a list of chosen files with buttons to add a folder or files and to clear it.
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ControlLibrary.FileControls
{
    /// <summary>
    /// Выбор списка файлов
    /// </summary>
    public class FileListSelector : UserControl
    {
        #region Static button styles

        public static Style SelectFolderButtonStyle { get; set; }

        public static Style SelectFilesButtonStyle { get; set; }

        public static Style ClearButtonStyle { get; set; }

        #endregion

        public static readonly DependencyProperty FileNamesProperty = DependencyProperty.Register("FileNames", typeof(List<string>), typeof(FileListSelector),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// Полные имена выбранных файлов
        /// </summary>
        public List<string> FileNames
        {
            get { return (List<string>) GetValue(FileNamesProperty); }
            set { SetValue(FileNamesProperty, value); }
        }

        public FileListSelector()
        {
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(CreateButton("Добавить файлы папки", SelectFolderButtonStyle, SelectFolder));
            buttons.Children.Add(CreateButton("Добавить файлы", SelectFilesButtonStyle, SelectFiles));
            buttons.Children.Add(CreateButton("Очистить", ClearButtonStyle, delegate { FileNames = new List<string>(); }));
            DockPanel.SetDock(buttons, Dock.Top);

            ListBox list = new ListBox();
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("FileNames") { Source = this });

            DockPanel panel = new DockPanel();
            panel.Children.Add(buttons);
            panel.Children.Add(list);
            Content = panel;
        }

        private static Button CreateButton(string toolTip, Style style, RoutedEventHandler click)
        {
            Button button = new Button { ToolTip = toolTip, Style = style, Margin = new Thickness(2) };
            button.Click += click;
            return button;
        }

        private void SelectFolder(object sender, RoutedEventArgs e)
        {
            using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    AddFiles(Directory.GetFiles(dialog.SelectedPath));
                }
            }
        }

        private void SelectFiles(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog { Multiselect = true };
            if (dialog.ShowDialog() == true)
            {
                AddFiles(dialog.FileNames);
            }
        }

        /// <summary>
        /// Новый список присваивается свойству, чтобы привязка получила изменение
        /// </summary>
        private void AddFiles(IEnumerable<string> files)
        {
            List<string> result = FileNames == null ? new List<string>() : new List<string>(FileNames);
            foreach (string file in files)
            {
                if (!result.Contains(file))
                {
                    result.Add(file);
                }
            }
            FileNames = result;
        }
    }
}
