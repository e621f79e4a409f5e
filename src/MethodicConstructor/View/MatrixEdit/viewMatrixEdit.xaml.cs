/*
 * Code-behind for a matrix editing view whose DataContext is expected to be a vmReagentMatrixEdit.
 * When the DataContext changes, the view moves its PropertyChanged subscription to the new view
 * model and then rebuilds the DataGrid columns on every "Matrix" notification. Clause columns
 * become read-only text columns bound into RecordSrcValues. Result columns become template columns
 * whose cells are built in code with FrameworkElementFactory and bound into RecordResValues, by
 * each column's description index. Other handlers toggle expanders and splitters, edit a result's
 * error comments in a popup, and add or remove biomaterial tests in Matrix.BiomaterialTests. Two
 * multi-value converters supply the checkbox state and the error tooltip text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using DataAccess.Enums;
using DataAccess;
using MethodicConstructor.ViewModel;
using MethodicConstructor.ViewModel.MatrixEdit;
using DeviceDriverLib;
using MethodicDescriptionLib;
using MethodicCreationLib.ViewModel;
using ControlLibrary.SpecialControls;
using MethodicConstructor.View.MatrixEdit.ErrorMessageEditBox;
using ControlLibrary.RibbonControls.SourceRibbon;
using System.ComponentModel;

namespace MethodicConstructor.View.MatrixEdit
{
    /// <summary>
    /// Interaction logic for viewMatrixEdit.xaml
    /// </summary>
    public partial class viewMatrixEdit : UserControl
    {
        #region Private fields
        /// <summary>
        /// The view model currently subscribed to; it is kept so the handler can be detached from
        /// the old instance when the DataContext changes, otherwise the old view model would keep
        /// triggering column rebuilds here.
        /// </summary>
        private vmReagentMatrixEdit _vmReagent;
        #endregion //Private fields

        #region Constructors

        public viewMatrixEdit()
        {
            // Required to initialize variables
            InitializeComponent();
        }

        #endregion //Constructors

        #region Private methods

        /// <summary>
        /// This override runs for every dependency property change on the control, so it filters
        /// for DataContext. It unsubscribes the old view model before reading the new one, which
        /// keeps the view attached to at most one view model at a time.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property == FrameworkElement.DataContextProperty)
            {
                if (_vmReagent != null)
                {
                    _vmReagent.PropertyChanged -= vm_PropertyChanged;
                }
                // The "as" cast yields null for any other DataContext type; the grid's existing
                // columns are then left untouched.
                _vmReagent = DataContext as vmReagentMatrixEdit;

                if (_vmReagent != null)
                {
                    _vmReagent.PropertyChanged += vm_PropertyChanged;
                    // The view model raised "Matrix" while loading, before this view existed.
                    vm_PropertyChanged(_vmReagent, new PropertyChangedEventArgs("Matrix"));
                }
            }
        }

        /// <summary>
        /// Only the "Matrix" property name triggers work; any other notification is ignored. Every
        /// rebuild starts from an empty column set.
        /// </summary>
        private void vm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Matrix" && _vmReagent != null)
            {
                // A matrix whose Id is zero or negative opens the main properties expander; a null
                // matrix or a positive Id leaves it as it is.
                if (_vmReagent.Matrix != null && _vmReagent.Matrix.Id <= 0)
                {
                    expMainProps.IsExpanded = true;
                }

                // Clearing first keeps repeated "Matrix" notifications from stacking duplicate
                // columns.
                dgMatrix.Columns.Clear();

                DataGridTextColumn clauseColumn;
                foreach (vmMatrixClauseColumn column in _vmReagent.MatrixClauseColumns)
                { // Для каждой графы входа
                    // - вставить ее перед графами результатов
                    clauseColumn = new DataGridTextColumn();
                    // The path uses ColumnDescription.Index rather than the loop position, so a
                    // column whose index is 3 binds to "RecordSrcValues[3].ClauseValue".
                    clauseColumn.Binding = new Binding(String.Format("RecordSrcValues[{0}].ClauseValue", column.ColumnDescription.Index));
                    // Non-enum clause columns use the ClauseColumnHT header template from the
                    // control's resources, with the column object itself as header data; enum
                    // columns show only their Name as plain text.
                    if (!column.IsEnum)
                    {
                        clauseColumn.HeaderTemplate = Resources["ClauseColumnHT"] as DataTemplate;
                        clauseColumn.Header = column;
                    }
                    else
                    {
                        clauseColumn.Header = column.Name;
                    }
                    clauseColumn.IsReadOnly = true;
                    dgMatrix.Columns.Add(clauseColumn);
                }
                DataGridTemplateColumn resultColumn;
                DataTemplate cellEditingTemplate, cellTemplate, errorButtonTemplate; // Шаблон графы результатов
                FrameworkElementFactory textBlock, resPanel, isErrorCheckBox, errorCommentButton; // Элемент шаблона

                Binding binding;
                MultiBinding multiBinding;

                foreach (var cl in _vmReagent.MatrixResultColumns)
                {
                    // - вставить ее в конец

                    resultColumn = new DataGridTemplateColumn();
                    // A column named X gets the header "X*".
                    resultColumn.Header = string.Format("{0}*", cl.Name);
                    // Without a column description or a test, only the header is set, and the
                    // column is added with no cell templates.
                    if (cl.ColumnDescription != null && cl.ColumnDescription.Test != null)
                    {
                        cellEditingTemplate = new DataTemplate();
                        cellTemplate = new DataTemplate();

                        cellTemplate.VisualTree = new FrameworkElementFactory(typeof(DockPanel));

                        binding = new Binding(string.Format("RecordResValues[{0}].ErrorComment1", cl.ColumnDescription.Index));
                        binding.Mode = BindingMode.OneWay;
                        binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

                        // Combines ErrorComment1 and ErrorComment2 of the same result value into
                        // one tooltip string through ErrorMessageConverter; this one MultiBinding
                        // instance is reused for every tooltip in the column.
                        multiBinding = new MultiBinding();
                        multiBinding.Bindings.Add(binding);

                        binding = new Binding(string.Format("RecordResValues[{0}].ErrorComment2", cl.ColumnDescription.Index));
                        binding.Mode = BindingMode.OneWay;
                        binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                        multiBinding.Bindings.Add(binding);
                        multiBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                        multiBinding.Mode = BindingMode.OneWay;
                        multiBinding.Converter = new ErrorMessageConverter();

                        // Threshhold results show just TestValue1; every other test type shows
                        // TestValue1 in green and TestValue2 in blue, separated by a bold " / ".
                        if (cl.ColumnDescription.Test.TestType == E_ValueType.Threshhold)
                        {
                            // Single value
                            resPanel = new FrameworkElementFactory(typeof(TextBlock));

                            binding = new Binding(string.Format("RecordResValues[{0}].TestValue1", cl.ColumnDescription.Index));
                            binding.Mode = BindingMode.OneWay;
                            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                            resPanel.SetBinding(TextBlock.TextProperty, binding);
                            resPanel.SetBinding(TextBlock.ToolTipProperty, multiBinding);   

                        }
                        else
                        {
                            // Two values
                            resPanel = new FrameworkElementFactory(typeof(StackPanel));
                            resPanel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);

                            textBlock = new FrameworkElementFactory(typeof(TextBlock));
                            binding = new Binding(String.Format("RecordResValues[{0}].TestValue1", cl.ColumnDescription.Index));
                            textBlock.SetBinding(TextBlock.TextProperty, binding);
                            textBlock.SetValue(TextBlock.ForegroundProperty, Brushes.Green);
                            textBlock.SetBinding(TextBlock.ToolTipProperty, multiBinding);   
                            resPanel.AppendChild(textBlock);

                            textBlock = new FrameworkElementFactory(typeof(TextBlock));
                            textBlock.SetValue(TextBlock.TextProperty, @" / ");
                            textBlock.SetValue(TextBlock.FontWeightProperty, FontWeights.Bold);
                            textBlock.SetBinding(TextBlock.ToolTipProperty, multiBinding);   
                            resPanel.AppendChild(textBlock);

                            textBlock = new FrameworkElementFactory(typeof(TextBlock));
                            binding = new Binding(String.Format("RecordResValues[{0}].TestValue2", cl.ColumnDescription.Index));
                            textBlock.SetBinding(TextBlock.TextProperty, binding);
                            textBlock.SetValue(TextBlock.ForegroundProperty, Brushes.Blue);
                            textBlock.SetBinding(TextBlock.ToolTipProperty, multiBinding);   
                            resPanel.AppendChild(textBlock);

                            resPanel.SetBinding(TextBlock.ToolTipProperty, multiBinding);   
                        }

                        // resPanel now holds either the single TextBlock or the horizontal
                        // StackPanel, so the margin applies to whichever was built.
                        resPanel.SetValue(MarginProperty, new Thickness(1));

                        // The checkbox writes IsError back to the result value as soon as it is
                        // toggled, because its binding is TwoWay with a PropertyChanged trigger.
                        isErrorCheckBox = new FrameworkElementFactory(typeof(CheckBox));

                        binding = new Binding(string.Format("RecordResValues[{0}].IsError", cl.ColumnDescription.Index));
                        binding.Mode = BindingMode.TwoWay;
                        binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

                        isErrorCheckBox.SetBinding(ToggleButton.IsCheckedProperty, binding);
                        isErrorCheckBox.SetValue(DockPanel.DockProperty, Dock.Right);
                        isErrorCheckBox.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
                        isErrorCheckBox.SetValue(MarginProperty, new Thickness(1));

                        // The button shows a fixed " * " through its content template, while its
                        // Content is bound to the whole RecordResValues entry;
                        // btnErrorCommentEdit_Click reads that object back from Content.
                        errorButtonTemplate = new DataTemplate();
                        errorButtonTemplate.VisualTree = new FrameworkElementFactory(typeof(TextBlock));
                        errorButtonTemplate.VisualTree.SetValue(TextBlock.TextProperty, " * ");

                        errorCommentButton = new FrameworkElementFactory(typeof(Button));
                        binding = new Binding(String.Format("RecordResValues[{0}]", cl.ColumnDescription.Index));
                        binding.Mode = BindingMode.OneWay;
                        binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                        errorCommentButton.SetBinding(ContentControl.ContentProperty, binding);
                        errorCommentButton.SetBinding(FrameworkElement.ToolTipProperty, multiBinding);   
                        errorCommentButton.SetValue(ContentControl.ContentTemplateProperty, errorButtonTemplate);
                        errorCommentButton.SetValue(DockPanel.DockProperty, Dock.Right);
                        errorCommentButton.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(btnErrorCommentEdit_Click));
                        errorCommentButton.SetValue(MarginProperty, new Thickness(1));

                        // Блокировка кнопки правки текста ошибки, если еще ошибка не проставлена
                        binding = new Binding(string.Format("RecordResValues[{0}].IsError", cl.ColumnDescription.Index));
                        binding.Mode = BindingMode.TwoWay;
                        binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                        errorCommentButton.SetBinding(Button.IsEnabledProperty, binding);
                        // In a DockPanel, children are laid out in the order they are appended.
                        // The button and the checkbox are docked right, so the button sits at the
                        // far right with the checkbox to its left, and resPanel, as the last
                        // child, fills the remaining width.
                        cellTemplate.VisualTree.AppendChild(errorCommentButton);
                        cellTemplate.VisualTree.AppendChild(isErrorCheckBox);
                        cellTemplate.VisualTree.AppendChild(resPanel);
                        
                        // Only Digital and Threshhold get an editing control; other types leave
                        // cellEditingTemplate with no visual tree.
                        switch (cl.ColumnDescription.Test.TestType)
                        {
                            case E_ValueType.Digital:
                                // Single value
                                cellEditingTemplate.VisualTree = new FrameworkElementFactory(typeof(LocalizationTextBox));
                                // The text box is given the property path as a plain string rather
                                // than a Binding; its LocalizePropertyPath property receives the
                                // indexed TestValue1 path.
                                cellEditingTemplate.VisualTree.SetValue(LocalizationTextBox.LocalizePropertyPathProperty, string.Format("RecordResValues[{0}].TestValue1", cl.ColumnDescription.Index));
                                break;
                            case E_ValueType.Threshhold:
                                // Threshold
                                cellEditingTemplate.VisualTree = new FrameworkElementFactory(typeof(ComboBox));
                                // The choices come from the test's AvailableValues, shown by
                                // Value1. Selector.SelectedItem binds two-way by default, so a
                                // choice is written back to AvailableValue.
                                cellEditingTemplate.VisualTree.SetBinding(ComboBox.ItemsSourceProperty, new Binding(string.Format("RecordResValues[{0}].MatrixResultColumn.Test.AvailableValues", cl.ColumnDescription.Index)));
                                cellEditingTemplate.VisualTree.SetValue(ComboBox.DisplayMemberPathProperty, "Value1");
                                cellEditingTemplate.VisualTree.SetBinding(ComboBox.SelectedItemProperty, new Binding(String.Format("RecordResValues[{0}].AvailableValue", cl.ColumnDescription.Index)));
                                break;
                            default:
                                break;
                        }

                        resultColumn.CellEditingTemplate = cellEditingTemplate;
                        resultColumn.CellTemplate = cellTemplate;
                    }
                    // Result columns are marked editable whether or not an editing template was
                    // built above.
                    resultColumn.IsReadOnly = false;
                    dgMatrix.Columns.Add(resultColumn);
                }
            }
        }

        /// <summary>
        /// Markup for a header layout in a three-row, two-column grid: the bound title wraps across
        /// both columns on the first row, and the two rows below each pair a label with an unbound
        /// 70-wide TextBox.
        /// </summary>
        protected static string srcHeaderTemplateXaml =
            @"<DataTemplate xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"">
                <Grid>
                    <Grid.RowDefinitions>
                        <RowDefinition Height=""Auto""/>
                        <RowDefinition Height=""Auto""/>
                        <RowDefinition Height=""Auto""/>
                    </Grid.RowDefinitions>
                    <Grid.ColumnDefinitions>
                        <ColumnDefinition Width=""Auto""/>
                        <ColumnDefinition Width=""Auto""/>
                    </Grid.ColumnDefinitions>
                    <TextBlock Grid.Column=""0"" Grid.Row=""0"" Grid.ColumnSpan=""2"" TextWrapping=""Wrap"" Text=""{Binding}""/>
                    <TextBlock Grid.Column=""0"" Grid.Row=""1"" Text=""Порог +""/>
                    <TextBlock Grid.Column=""0"" Grid.Row=""2"" Text=""Порог -""/>
                    <TextBox Grid.Column=""1"" Grid.Row=""1"" Width=""70""/>
                    <TextBox Grid.Column=""1"" Grid.Row=""2"" Width=""70""/>
                </Grid>
            </DataTemplate>";
        #endregion //Private methods

        #region Main properties UI handlers

        private void expMainProps_Expanded(object sender, RoutedEventArgs e)
        {
            splitMainProps.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Resetting the row to Auto lets it shrink to the collapsed expander instead of keeping a
        /// previously set height, and the splitter is hidden with it.
        /// </summary>
        private void expMainProps_Collapsed(object sender, RoutedEventArgs e)
        {
            rowMainProps.Height = GridLength.Auto;
            splitMainProps.Visibility = Visibility.Collapsed;
        }

        #endregion //Main properties UI handlers

        #region Autofill properties UI handlers

        private void expAutoFillParams_Expanded(object sender, RoutedEventArgs e)
        {
            splitAutoFillParams.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Same pattern as the main properties expander: the row goes back to Auto and the splitter
        /// is hidden.
        /// </summary>
        private void expAutoFillParams_Collapsed(object sender, RoutedEventArgs e)
        {
            rowAutoFillParams.Height = GridLength.Auto;
            splitAutoFillParams.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Unchecking only resets the row height and leaves the expander's state alone, while
        /// checking (cboxUseAutoFill_Checked) expands it.
        /// </summary>
        private void cboxUseAutoFill_Unchecked(object sender, RoutedEventArgs e)
        {
            rowAutoFillParams.Height = GridLength.Auto;
        }

        /// <summary>
        /// Works on the result value held in the clicked button's Content. The popup is prefilled
        /// with both comments, and they are written back only when Show returns true, so cancelling
        /// leaves both unchanged.
        /// </summary>
        private void btnErrorCommentEdit_Click(object sender, RoutedEventArgs e)
        {
            Button source = sender as Button;
            if (source != null)
            {
                ResultInterpretationMatrixResultValueDescription desc = source.Content as ResultInterpretationMatrixResultValueDescription;
                if (desc != null)
                {
                    var editBox = new ErrorMessageEditBox.ErrorMessageEditBox()
                    {
                        Description = "Введите комментарий к ошибке",
                        EditBoxMode = ControlLibrary.Popups.EditBoxes.EditBoxMode.BigEditBox,
                        Text = desc.ErrorComment1,
                        Text2 = desc.ErrorComment2
                    };
                    if (editBox.Show("Комментарий к ошибке", null))
                    {
                        desc.ErrorComment1 = editBox.Text;
                        desc.ErrorComment2 = editBox.Text2;
                    }
                }
            }
        }

        /// <summary>
        /// Отмечает исследование по биоматериалу в матрице или снимает его
        /// </summary>
        private void cboxBiomaterialTest_Click(object sender, RoutedEventArgs e)
        {
            // A hard cast, so wiring this handler to anything other than a CheckBox throws
            // InvalidCastException.
            CheckBox checkBox = (CheckBox)sender;
            MatrixBiomaterialTestDescription item = checkBox.DataContext as MatrixBiomaterialTestDescription;
            if (_vmReagent == null || item == null)
            {
                return;
            }
            // Entries match on Biomaterial and Test, not on object identity, the same rule
            // BiomaterialTestCheckedConverter uses. A checked box adds a new entry only when none
            // matches, and an unchecked one removes only an existing match, so repeated clicks
            // never duplicate or fail.
            MatrixBiomaterialTestDescription matrixItem = _vmReagent.Matrix.BiomaterialTests.FirstOrDefault(o => o.Biomaterial == item.Biomaterial && o.Test == item.Test);
            if (checkBox.IsChecked == true && matrixItem == null)
            {
                _vmReagent.Matrix.BiomaterialTests.Add(new MatrixBiomaterialTestDescription() { Biomaterial = item.Biomaterial, Test = item.Test });
            }
            else if (checkBox.IsChecked != true && matrixItem != null)
            {
                _vmReagent.Matrix.BiomaterialTests.Remove(matrixItem);
            }
        }

        /// <summary>
        /// Expanding the expander also raises its Expanded event, so expAutoFillParams_Expanded
        /// then shows the splitter.
        /// </summary>
        private void cboxUseAutoFill_Checked(object sender, RoutedEventArgs e)
        {
            expAutoFillParams.IsExpanded = true;
        }
        #endregion //Autofill properties UI handlers
    }

    /// <summary>
    /// Отмечено ли исследование по биоматериалу (первое значение) в списке матрицы (второе значение)
    /// </summary>
    public class BiomaterialTestCheckedConverter : IMultiValueConverter
    {
        /// <summary>
        /// Expects the row item at values[0] and the matrix's list at values[1]; if either is not
        /// of the expected type, the result is false rather than an exception.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            MatrixBiomaterialTestDescription item = values[0] as MatrixBiomaterialTestDescription;
            IEnumerable<MatrixBiomaterialTestDescription> matrixItems = values[1] as IEnumerable<MatrixBiomaterialTestDescription>;
            return item != null && matrixItems != null && matrixItems.Any(o => o.Biomaterial == item.Biomaterial && o.Test == item.Test);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion runs one way only, so any binding using this converter must not push the
            // checkbox state back through it.
            throw new NotSupportedException();
        }
    }

    public class ErrorMessageConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        /// <summary>
        /// With exactly two values, for example "A" and "B", it returns the two labelled lines
        /// ending in a newline, with A on the first and B on the second. Any other count yields
        /// null, so no tooltip is shown.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Length == 2)
            {
                return string.Format("Основной язык: {0}\nДополнительный язык: {1}\n", values[0], values[1]);
            }
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
