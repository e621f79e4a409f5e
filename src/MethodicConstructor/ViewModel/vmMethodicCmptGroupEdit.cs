using System;
using System.Collections.Generic;
using System.Linq;
using CommonLib;
using DataAccess.Controllers;
using DataAccess.Entities;
using DeviceDriverLib;
using DeviceManager;
using MethodicConstructor.ViewModel.MethodicCompatibility;
using MethodicCreationLib.BaseViewModels;
using MethodicCreationLib.View;
using MethodicDescriptionLib;
using Utilities.MVVM;

namespace MethodicConstructor.ViewModel
{
    /// <summary>
    /// Редактирование группы совместимости методик: наименование, модель прибора, шаблон проведения
    /// анализа и приоритеты калибровки каналов смесей методик группы
    /// </summary>
    public class vmMethodicCmptGroupEdit : vmEditRecordBase<MethodicCmptGroup, viewMethodicCmptGroupEdit>
    {
        #region Данные

        private DeviceModel deviceModel;
        private string analisysTemplateName;
        private List<vmMethodicMixCalibrationPriority> methodicMixes = new List<vmMethodicMixCalibrationPriority>();

        #endregion

        #region Свойства

        /// <summary>
        /// Модели приборов для выбора
        /// </summary>
        public List<DeviceModel> DeviceModels
        {
            get { return DeviceModelManager.DeviceModels; }
        }

        /// <summary>
        /// Модель прибора группы (хранится в записи по наименованию); по её каналам строятся столбцы приоритетов
        /// </summary>
        public DeviceModel DeviceModel
        {
            get { return deviceModel; }
            set
            {
                deviceModel = value;
                record.DeviceModelName = deviceModel == null ? null : deviceModel.Name;
                UpdateChannels();
            }
        }

        /// <summary>
        /// Наименование выбранного шаблона проведения анализа
        /// </summary>
        public string AnalisysTemplateName
        {
            get { return analisysTemplateName; }
            private set
            {
                analisysTemplateName = value;
                OnPropertyChanged<vmMethodicCmptGroupEdit>(o => o.AnalisysTemplateName);
            }
        }

        /// <summary>
        /// Строки приоритетов: по одной на каждую реакционную смесь каждой методики группы
        /// </summary>
        public List<vmMethodicMixCalibrationPriority> MethodicMixes
        {
            get { return methodicMixes; }
        }

        #endregion

        #region Команды

        /// <summary>
        /// Выбор шаблона проведения анализа
        /// </summary>
        public ObjectRelayCommand SelectAnalisysTemplateCommand
        {
            get { return new ObjectRelayCommand(OnSelectAnalisysTemplateExecute); }
        }

        #endregion

        #region Методы

        public override void Initialize(MethodicCmptGroup record, string recordName)
        {
            try
            {
                base.Initialize(record, recordName);
                LoadMethodicMixes();
                if (this.record.IdAnalisysTemplate != null)
                {
                    long idTemplate = this.record.IdAnalisysTemplate.Value;
                    AnalisysTemplate template = AnalisysTemplate.SingleOrDefault(o => o.Id == idTemplate);
                    AnalisysTemplateName = template == null ? null : template.Name;
                }
                // The field is set directly: a model name the manager does not know stays in the record
                deviceModel = DeviceModelManager.GetDeviceModel(this.record.DeviceModelName);
                UpdateChannels();
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }

        /// <summary>
        /// The rows keep the Channel records loaded here, so priorities typed before a change of the
        /// device model are still saved
        /// </summary>
        private void LoadMethodicMixes()
        {
            methodicMixes = new List<vmMethodicMixCalibrationPriority>();
            if (record.Id != 0)
            {
                long idGroup = record.Id;
                List<Channel> channels = Channel.All();
                foreach (Methodic methodic in Methodic.All().Where(o => o.IdMethodicCmptGroup == idGroup))
                {
                    foreach (ReactionMixDescription mix in MethodicController.Load(methodic).ReactionMixes)
                    {
                        List<Channel> mixChannels = channels.Where(o => o.IdMethodic == methodic.Id && o.MixDesignation == mix.Designation).ToList();
                        methodicMixes.Add(new vmMethodicMixCalibrationPriority(methodic, mix, mixChannels));
                    }
                }
            }
            OnPropertyChanged<vmMethodicCmptGroupEdit>(o => o.MethodicMixes);
        }

        /// <summary>
        /// Строит ячейки строк по каналам модели прибора
        /// </summary>
        private void UpdateChannels()
        {
            foreach (vmMethodicMixCalibrationPriority methodicMix in methodicMixes)
            {
                methodicMix.SetDeviceModel(deviceModel);
            }
            // The view rebuilds its channel columns on this name
            OnPropertyChanged("DeviceModel");
        }

        /// <summary>
        /// Показывает список шаблонов в режиме выбора вместо редактора
        /// </summary>
        private void OnSelectAnalisysTemplateExecute(object obj)
        {
            try
            {
                vmAnalisysTemplateList templateList = new vmAnalisysTemplateList(true);
                templateList.AnalisysTemplateSelected += analisysTemplateList_AnalisysTemplateSelected;
                templateList.RequestClose += analisysTemplateList_RequestClose;
                ChangeContent(templateList);
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }

        private void analisysTemplateList_AnalisysTemplateSelected(object sender, AnalisysTemplateSelectedEventArgs e)
        {
            record.IdAnalisysTemplate = e.AnalisysTemplate.Id;
            AnalisysTemplateName = e.AnalisysTemplate.Name;
        }

        /// <summary>
        /// The list closes itself after a selection as well as on its close command; the editor comes back
        /// </summary>
        private void analisysTemplateList_RequestClose(object sender, EventArgs e)
        {
            RestorePreviousContent();
        }

        protected override void OnSaveExecute(object obj)
        {
            try
            {
                base.OnSaveExecute(obj);
                foreach (vmMethodicMixCalibrationPriority methodicMix in methodicMixes)
                {
                    methodicMix.Save();
                }
                App.EventsManager.SendMethodicCmptGroupsChanged(this);
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }

        #endregion
    }
}
