using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using CommonLib;
using DataAccess.Entities;
using MethodicCreationLib.BaseViewModels;
using MethodicCreationLib.View;
using Utilities.DataVirtualization;

namespace MethodicConstructor.ViewModel
{
    /// <summary>
    /// Группы методик: список групп, методики выбранной группы, перенос методик в группу
    /// </summary>
    public class vmMethodicGroups : vmRecordList<MethodicGroup, viewMethodicGroups, vmEditRecordBase<MethodicGroup, viewMethodicGroupEdit>, viewMethodicGroupEdit>
    {
        #region Данные

        private VirtualizingCollection<Methodic> groupMethodics;
        private MethodicGroup selectedGroup;

        #endregion

        #region Конструктор

        public vmMethodicGroups()
        {
            DisplayName = "Группы методик";
            RecordName = "Группа методик";
            SelectedGroup = null;
            // The list is reloaded after every save of the editor, its closing and every removal,
            // so other views are told of the groups at each reload.
            Records.CollectionChanged += Records_CollectionChanged;
            App.EventsManager.MethodicsChanged += EventsManager_MethodicsChanged;
        }

        #endregion

        #region Свойства

        /// <summary>
        /// Методики выбранной группы
        /// </summary>
        public VirtualizingCollection<Methodic> GroupMethodics
        {
            get { return groupMethodics; }
            private set
            {
                groupMethodics = value;
                OnPropertyChanged<vmMethodicGroups>(o => o.GroupMethodics);
            }
        }

        /// <summary>
        /// Выбранная группа; null - показываются методики, не входящие ни в одну группу (их можно
        /// перетащить в группу только отсюда)
        /// </summary>
        public MethodicGroup SelectedGroup
        {
            get { return selectedGroup; }
            set
            {
                selectedGroup = value;
                OnPropertyChanged<vmMethodicGroups>(o => o.SelectedGroup);
                long? idGroup = selectedGroup == null ? (long?)null : selectedGroup.Id;
                GroupMethodics = new VirtualizingCollection<Methodic>(new DataAccess.Providers.ItemsProvider<Methodic>(o => o.IdMethodicGroup == idGroup));
            }
        }

        #endregion

        #region Методы

        protected override void OnDispose()
        {
            Records.CollectionChanged -= Records_CollectionChanged;
            App.EventsManager.MethodicsChanged -= EventsManager_MethodicsChanged;
            base.OnDispose();
        }

        private void Records_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                App.EventsManager.SendMethodicGroupsChanged(this);
            }
        }

        /// <summary>
        /// A saved method may have changed its group, so the shown list is reloaded
        /// </summary>
        private void EventsManager_MethodicsChanged(object sender, EventArgs e)
        {
            if (GroupMethodics != null)
            {
                GroupMethodics.Refresh();
            }
        }

        /// <summary>
        /// Переносит методики в группу и сохраняет их; пустой список или группа ничего не делают
        /// </summary>
        public void MoveMethodicsToGroup(List<Methodic> methodics, MethodicGroup methodicGroup)
        {
            try
            {
                if (methodicGroup == null || methodics == null)
                {
                    return;
                }
                foreach (Methodic methodic in methodics)
                {
                    methodic.IdMethodicGroup = methodicGroup.Id;
                    methodic.Save();
                }
                App.EventsManager.SendMethodicGroupsChanged(this);
                if (GroupMethodics != null)
                {
                    GroupMethodics.Refresh();
                }
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }

        /// <summary>
        /// Группа, в которую входит хотя бы одна методика, не удаляется; удаление всех выбранных отменяется
        /// </summary>
        protected override bool CheckBeforeRemove(List<MethodicGroup> recordsToRemove)
        {
            foreach (MethodicGroup methodicGroup in recordsToRemove)
            {
                long idGroup = methodicGroup.Id;
                Methodic methodic = Methodic.SingleOrDefault(o => o.IdMethodicGroup == idGroup);
                if (methodic != null)
                {
                    MessageBox.Show(String.Format("Группа методик \"{0}\" не может быть удалена потому, что в неё входит методика \"{1}\". Чтобы удалить данную группу, перенесите сначала все её методики в другие группы.", methodicGroup.Name1, methodic.Name1), "Внимание");
                    return false;
                }
            }
            return true;
        }

        #endregion
    }
}
