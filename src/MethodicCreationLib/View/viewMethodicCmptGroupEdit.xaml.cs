/*
 * Builds the columns of the dgMethodics grid at run time from the device model of a
 * vmMethodicCmptGroupEdit set as DataContext. When the DataContext changes, the control moves its
 * PropertyChanged subscription from the old view model to the new one and rebuilds the columns. A
 * later "DeviceModel" change rebuilds them again. Each rebuild adds two fixed text columns for the
 * methodic and mix names, then one template column per device channel with a numeric editor for
 * that channel's calibration priority.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DataAccess.Entities;
using DeviceDriverLib;
using MethodicConstructor.ViewModel;

namespace MethodicCreationLib.View
{
    /// <summary>
    /// Логика взаимодействия для viewMethodicCmptGroupEdit.xaml
    /// </summary>
    public partial class viewMethodicCmptGroupEdit : UserControl
    {
        public viewMethodicCmptGroupEdit()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Keyed by a long, and cleared on every column rebuild together with the grid columns.
        /// </summary>
        protected Dictionary<long,Channel> loadedChannels=new Dictionary<long,Channel>();
        public Dictionary<long, Channel> LoadedChannels{get{return loadedChannels;}}

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Unsubscribing the old view model first stops a replaced view model from still
            // triggering rebuilds of this grid.
            if (e.Property == DataContextProperty)
            {
                vmMethodicCmptGroupEdit vmOld = e.OldValue as vmMethodicCmptGroupEdit;
                if (vmOld != null)
                {
                    vmOld.PropertyChanged -= new PropertyChangedEventHandler(vm_PropertyChanged);
                }
                // If the new DataContext is not this view model type, the existing columns stay as
                // they are.
                vmMethodicCmptGroupEdit vmNew = e.NewValue as vmMethodicCmptGroupEdit;
                if (vmNew != null)
                {
                    vmNew.PropertyChanged += new PropertyChangedEventHandler(vm_PropertyChanged);
                    UpdateDgMethodicsColumns(vmNew);
                }
            }
        }

        /// <summary>
        /// Wraps a Channel that may be null; IsHaveValue reports whether one is set.
        /// </summary>
        public class  ChannelCalibrationPriorityInfo
        {
            protected DataAccess.Entities.Channel channel;

            public DataAccess.Entities.Channel Channel { get { return channel; } set { channel = value; } }

            public bool IsHaveValue { get { return channel != null; } }

            public ChannelCalibrationPriorityInfo(DataAccess.Entities.Channel channel)
            {
                this.channel = channel;
            }
        }

        protected void UpdateDgMethodicsColumns(vmMethodicCmptGroupEdit vm)
        {
            // Clearing first keeps repeated rebuilds from piling up duplicate columns; with no
            // view model or no DeviceModel the grid ends with no columns.
            dgMethodics.Columns.Clear();
            LoadedChannels.Clear();
            if (vm != null && vm.DeviceModel!=null)
            {
                {
                    DataGridTextColumn column = new DataGridTextColumn();
                    column.Header = "Методика";
                    column.Binding = new Binding("Methodic.Name1");
                    dgMethodics.Columns.Add(column);
                }

                {
                    DataGridTextColumn column = new DataGridTextColumn();
                    column.Header = "Cмесь";
                    column.Binding = new Binding("Mix.Name1");
                    dgMethodics.Columns.Add(column);
                }

                foreach(DeviceDriverLib.DeviceChannel devChn in vm.DeviceModel.Channels)
                {
                    DataGridTemplateColumn column = new DataGridTemplateColumn();
                    column.Header = devChn.Name;
                    DataTemplate dtCell = new DataTemplate();
                    dtCell.VisualTree = new FrameworkElementFactory(typeof(ContentControl));
                    // The cell content is the row's Channels indexer keyed by the channel
                    // Designation, so a designation A gives the path "Channels[A]". The
                    // ContentControl passes that item to the editing template as its DataContext,
                    // so the Channel.CalibrationPriority and IsUse bindings resolve against it.
                    Binding binding = new Binding(String.Format("Channels[{0}]", devChn.Designation));
                    dtCell.VisualTree.SetBinding(ContentControl.ContentProperty, binding);
                    DataTemplate dtEditingTempate = new DataTemplate();
                    dtEditingTempate.VisualTree = new FrameworkElementFactory(typeof(ControlLibrary.TextBoxExtensions.NumericBox));
                    // TwoWay with PropertyChanged writes each accepted edit straight back, and the
                    // NumericBox limits input to 0 to 1000.
                    binding = new Binding("Channel.CalibrationPriority") { Mode=BindingMode.TwoWay, UpdateSourceTrigger=UpdateSourceTrigger.PropertyChanged };
                    dtEditingTempate.VisualTree.SetBinding(TextBox.TextProperty, binding);
                    dtEditingTempate.VisualTree.SetValue(ControlLibrary.TextBoxExtensions.NumericBox.MinValueProperty, 0d);
                    dtEditingTempate.VisualTree.SetValue(ControlLibrary.TextBoxExtensions.NumericBox.MaxValueProperty, 1000d);
                    dtEditingTempate.VisualTree.SetValue(ControlLibrary.TextBoxExtensions.TextBoxWithPopupsBase.InputErrorMessageProperty, "Вводимый текст должен быть числом от 0 до 1000");
                    binding = new Binding("IsUse"){Mode=BindingMode.OneWay };
                    // The editor is enabled only while the item's IsUse is true; OneWay means the
                    // box never writes IsUse back.
                    dtEditingTempate.VisualTree.SetBinding(TextBox.IsEnabledProperty, binding);
                    dtCell.VisualTree.SetValue(ContentControl.ContentTemplateProperty,dtEditingTempate);
                    column.CellTemplate = dtCell;
                    dgMethodics.Columns.Add(column);
                }
            }
        }

        private void vm_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DeviceModel")
            {
                // Rebuilds from the current DataContext, not from the sender, which is cast and so
                // must be this view model type.
                UpdateDgMethodicsColumns((vmMethodicCmptGroupEdit)DataContext);
            }
        }
    }
}
