using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using CommonLib;
using DataAccess.Controllers;
using DataAccess.Entities;
using DeviceDriverLib;
using DeviceManager;
using MethodicConstructor.View;
using MethodicDescriptionLib;
using Utilities.MVVM;

namespace MethodicConstructor.ViewModel
{
    /// <summary>
    /// Редактор методики
    /// </summary>
    public class vmMethodicEdit : MultiViewWorkspace<viewMethodicEdit>
    {
        #region Fields

        private readonly Methodic methodic;
        private readonly MethodicDescription description;
        private readonly List<vmTestEdit> selectedTests = new List<vmTestEdit>();
        private readonly ObservableCollection<vmTestEdit> tests = new ObservableCollection<vmTestEdit>();
        private readonly ObservableCollection<vmReactionMixEdit> reactionMixes = new ObservableCollection<vmReactionMixEdit>();
        private readonly List<MethodicCmptGroup> cmptGroups;
        private MethodicCmptGroup selectedCmptGroup;
        private readonly List<vmBiomaterialChoice> biomaterials;
        /// <summary>
        /// Все значения тестов из справочника
        /// </summary>
        private List<EnumerableValue> enumerableValues;

        private static readonly List<KeyValuePair<E_ValueType, string>> valueTypes = new List<KeyValuePair<E_ValueType, string>>()
        {
            new KeyValuePair<E_ValueType, string>(E_ValueType.NumericValue, "Числовой"),
            new KeyValuePair<E_ValueType, string>(E_ValueType.StringValue, "Строковый"),
            new KeyValuePair<E_ValueType, string>(E_ValueType.Enumerated, "Перечислимый"),
            new KeyValuePair<E_ValueType, string>(E_ValueType.QuantitativeCategorial, "Количественно-категориальный")
        };

        private static readonly List<KeyValuePair<E_ReagentType, string>> reagentTypes = new List<KeyValuePair<E_ReagentType, string>>()
        {
            new KeyValuePair<E_ReagentType, string>(E_ReagentType.Main, "Основной"),
            new KeyValuePair<E_ReagentType, string>(E_ReagentType.Calibrator, "Калибратор"),
            new KeyValuePair<E_ReagentType, string>(E_ReagentType.Control, "Контроль")
        };

        #endregion

        public vmMethodicEdit(Methodic methodic)
        {
            this.methodic = methodic;
            description = MethodicController.Load(methodic);
            description.PropertyChanged += description_PropertyChanged;
            UpdateDisplayName();

            enumerableValues = EnumerableValue.All();
            foreach (TestDescription test in description.Tests)
            {
                tests.Add(new vmTestEdit(test, enumerableValues));
            }
            foreach (ReactionMixDescription mix in description.ReactionMixes)
            {
                reactionMixes.Add(new vmReactionMixEdit(mix));
            }
            cmptGroups = MethodicCmptGroup.All();
            selectedCmptGroup = cmptGroups.FirstOrDefault(o => o.Id == description.MethodicCmptGroup.Id);
            biomaterials = Biomaterial.All().Select(o => new vmBiomaterialChoice(o, description)).ToList();

            App.EventsManager.EnumerableValuesChanged += EventsManager_EnumerableValuesChanged;
        }

        #region Properties

        public Methodic Methodic
        {
            get { return methodic; }
        }

        /// <summary>
        /// Полное описание методики
        /// </summary>
        public MethodicDescription Description
        {
            get { return description; }
        }

        /// <summary>
        /// Группы совместимости, из которых выбирается группа методики
        /// </summary>
        public List<MethodicCmptGroup> CmptGroups
        {
            get { return cmptGroups; }
        }

        /// <summary>
        /// Группа совместимости методики; её модель прибора становится моделью прибора методики
        /// </summary>
        public MethodicCmptGroup SelectedCmptGroup
        {
            get { return selectedCmptGroup; }
            set
            {
                selectedCmptGroup = value;
                description.MethodicCmptGroup.Id = value == null ? 0 : value.Id;
                description.MethodicCmptGroup.Name = value == null ? null : value.Name1;
                description.MethodicCmptGroup.DeviceInfo = value == null ? null : DeviceModelManager.GetDeviceModel(value.DeviceModelName);
                OnPropertyChanged(o => o.SelectedCmptGroup);
                OnPropertyChanged(o => o.ChannelDesignations);
            }
        }

        /// <summary>
        /// Биоматериалы справочника с отметкой использования методикой
        /// </summary>
        public List<vmBiomaterialChoice> Biomaterials
        {
            get { return biomaterials; }
        }

        /// <summary>
        /// Тесты методики
        /// </summary>
        public ObservableCollection<vmTestEdit> Tests
        {
            get { return tests; }
        }

        /// <summary>
        /// Тесты, выделенные в таблице тестов
        /// </summary>
        public List<vmTestEdit> SelectedTests
        {
            get { return selectedTests; }
        }

        /// <summary>
        /// Реакционные смеси методики
        /// </summary>
        public ObservableCollection<vmReactionMixEdit> ReactionMixes
        {
            get { return reactionMixes; }
        }

        /// <summary>
        /// Обозначения каналов прибора методики (пусто, пока модель прибора неизвестна)
        /// </summary>
        public List<string> ChannelDesignations
        {
            get
            {
                DeviceModel device = description.MethodicCmptGroup.DeviceInfo;
                return device == null ? new List<string>() : device.Channels.Select(o => o.Designation).ToList();
            }
        }

        /// <summary>
        /// Типы значений тестов и параметров с их названиями
        /// </summary>
        public static List<KeyValuePair<E_ValueType, string>> ValueTypes
        {
            get { return valueTypes; }
        }

        /// <summary>
        /// Виды реагентов с их названиями
        /// </summary>
        public static List<KeyValuePair<E_ReagentType, string>> ReagentTypes
        {
            get { return reagentTypes; }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Добавление теста
        /// </summary>
        public ObjectRelayCommand AddTestCommand
        {
            get { return new ObjectRelayCommand(o => OnAddTestExecute()); }
        }

        /// <summary>
        /// Удаление тестов, выделенных в таблице
        /// </summary>
        public ObjectRelayCommand RemoveTestsCommand
        {
            get { return new ObjectRelayCommand(o => OnRemoveTestsExecute(), o => selectedTests.Count > 0); }
        }

        /// <summary>
        /// Добавление реакционной смеси
        /// </summary>
        public ObjectRelayCommand AddReactionMixCommand
        {
            get { return new ObjectRelayCommand(o => OnAddReactionMixExecute()); }
        }

        /// <summary>
        /// Удаление реакционной смеси (параметр - vmReactionMixEdit)
        /// </summary>
        public ObjectRelayCommand RemoveReactionMixCommand
        {
            get { return new ObjectRelayCommand(OnRemoveReactionMixExecute, o => o is vmReactionMixEdit); }
        }

        /// <summary>
        /// Сохранение методики
        /// </summary>
        public ObjectRelayCommand SaveCommand
        {
            get { return new ObjectRelayCommand(OnSaveExecute); }
        }

        #endregion

        #region Command handlers

        /// <summary>
        /// Новый тест получает временный отрицательный Id, чтобы каналы могли на него ссылаться;
        /// при сохранении он заменяется Id строки теста
        /// </summary>
        private void OnAddTestExecute()
        {
            long id = Math.Min(0, description.Tests.Select(o => o.Id).DefaultIfEmpty(0).Min()) - 1;
            TestDescription test = new TestDescription() { Id = id };
            description.Tests.Add(test);
            tests.Add(new vmTestEdit(test, enumerableValues));
        }

        /// <summary>
        /// Удаляет выделенные тесты; каналы, выявлявшие их, остаются без теста
        /// </summary>
        private void OnRemoveTestsExecute()
        {
            foreach (vmTestEdit test in selectedTests.Where(o => o != null).ToList())
            {
                foreach (vmReactionMixEdit mix in reactionMixes)
                {
                    foreach (vmChannelEdit channel in mix.Channels.Where(o => o.IdTest == test.Test.Id))
                    {
                        channel.IdTest = null;
                    }
                }
                description.Tests.Remove(test.Test);
                tests.Remove(test);
            }
        }

        private void OnAddReactionMixExecute()
        {
            ReactionMixDescription mix = new ReactionMixDescription();
            description.ReactionMixes.Add(mix);
            reactionMixes.Add(new vmReactionMixEdit(mix));
        }

        private void OnRemoveReactionMixExecute(object parameter)
        {
            vmReactionMixEdit mix = (vmReactionMixEdit)parameter;
            description.ReactionMixes.Remove(mix.Mix);
            reactionMixes.Remove(mix);
        }

        /// <summary>
        /// Записывает методику и сообщает открытым спискам об изменении методик
        /// </summary>
        private void OnSaveExecute(object parameter)
        {
            try
            {
                MethodicController.Save(methodic, description);
                App.EventsManager.SendMethodicsChanged(this);
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }

        #endregion

        #region Events

        void description_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name1")
            {
                UpdateDisplayName();
            }
        }

        /// <summary>
        /// Справочник значений тестов изменился: доступные значения тестов строятся заново
        /// </summary>
        void EventsManager_EnumerableValuesChanged(object sender, EventArgs e)
        {
            enumerableValues = EnumerableValue.All();
            foreach (vmTestEdit test in tests)
            {
                test.RefreshValues(enumerableValues);
            }
        }

        protected override void OnDispose()
        {
            App.EventsManager.EnumerableValuesChanged -= EventsManager_EnumerableValuesChanged;
            base.OnDispose();
        }

        #endregion

        private void UpdateDisplayName()
        {
            DisplayName = String.IsNullOrEmpty(description.Name1) ? "Новая методика" : description.Name1;
        }
    }
}
