// Stand-in for the ControlLibrary library: the "please wait" window shown during long operations.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace ControlLibrary.Popups
{
    /// <summary>
    /// Окно ожидания. Вложенные вызовы Show/Hide учитываются: окно закрывается последним Hide
    /// </summary>
    public static class ProgressBarDialog
    {
        private static Window window;
        private static int showCount;

        public static void Show()
        {
            showCount++;
            if (window != null)
            {
                return;
            }
            StackPanel panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(new TextBlock { Text = "Подождите...", Margin = new Thickness(0, 0, 0, 5) });
            panel.Children.Add(new ProgressBar { IsIndeterminate = true, Width = 200, Height = 16 });
            window = new Window
            {
                Content = new Border { BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Child = panel },
                ShowInTaskbar = false,
                ResizeMode = ResizeMode.NoResize,
                WindowStyle = WindowStyle.None,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                SizeToContent = SizeToContent.WidthAndHeight
            };
            window.Show();
            // Окно прорисовывается до того, как вызывающий код займёт поток интерфейса
            window.Dispatcher.Invoke(DispatcherPriority.Render, new Action(delegate { }));
        }

        public static void Hide()
        {
            if (showCount == 0)
            {
                return;
            }
            showCount--;
            if (showCount == 0 && window != null)
            {
                window.Close();
                window = null;
            }
        }
    }
}
