/*
 * Builds and shows a modal window for editing an error comment in two languages, with the view
 * bound to this object.
 */
using System.Windows;
using ControlLibrary.Popups.EditBoxes;
using ControlLibrary.Popups;

namespace MethodicConstructor.View.MatrixEdit.ErrorMessageEditBox
{
    /// <summary>
    /// Модальное окно ввода комментария к ошибке на двух языках
    /// </summary>
    public class ErrorMessageEditBox
    {
        public string Description { get; set; }
        public EditBoxMode EditBoxMode { get; set; }
        public string Text { get; set; }
        public string Text2 { get; set; }

        /// <summary>
        /// Показывает окно; true - пользователь подтвердил ввод
        /// </summary>
        public bool Show(string title, Window owner)
        {
            var content = new System.Windows.Controls.DockPanel();
            var okCancel = new OkCancelView();
            // The OK/Cancel bar is docked first at the bottom, so the view added last fills the
            // remaining space.
            System.Windows.Controls.DockPanel.SetDock(okCancel, System.Windows.Controls.Dock.Bottom);
            content.Children.Add(okCancel);
            content.Children.Add(new ErrorMessageEditBoxView { DataContext = this });
            var window = new Window
            {
                Title = title,
                Content = content,
                Owner = owner,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            // BigEditBox gets a fixed 500 by 350 window, and any other mode sizes the window to
            // its content.
            if (EditBoxMode == EditBoxMode.BigEditBox)
            {
                window.Width = 500;
                window.Height = 350;
            }
            else
            {
                window.SizeToContent = SizeToContent.WidthAndHeight;
            }
            // ShowDialog returns a nullable bool, and both false and null count as not confirmed.
            return window.ShowDialog() == true;
        }
    }
}
