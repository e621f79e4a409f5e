/*
 * Lists method compatibility groups and shows the methods belonging to the selected group.
 * Selecting a group builds a virtualized collection filtered on IdMethodicCmptGroup. The
 * MethodicsChanged event refreshes that collection; the handler is attached in the constructor and
 * detached in OnDispose. Moving methods into a group saves each one and then broadcasts
 * MethodicsChanged. A group that still contains any method cannot be removed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Utilities.DataVirtualization;
using System.Windows;
using CommonLib;
using ControlLibrary.Popups;
using DataAccess.Entities;
using DataAccess.Managers;
using MethodicConstructor.View;
using MethodicCreationLib.BaseViewModels;
using MethodicCreationLib.ViewModel;
using MethodicUnit = DataAccess.Entities.Methodic;

namespace MethodicConstructor.ViewModel
{
    public class vmMethodicCmptGroups : vmRecordList<MethodicCmptGroup, MethodicCreationLib.View.viewMethodicCmptGroups, vmMethodicCmptGroupEdit, MethodicCreationLib.View.viewMethodicCmptGroupEdit>
    {
        private VirtualizingCollection<Methodic> groupMethodics;
        public VirtualizingCollection<Methodic> GroupMethodics
        {
            get { return groupMethodics; }
            private set
            {
                groupMethodics = value;
                OnPropertyChanged<vmMethodicCmptGroups>(o => o.GroupMethodics);
            }
        }

        private MethodicCmptGroup selectedGroup;
        public MethodicCmptGroup SelectedGroup
        {
            get { return selectedGroup; }
            // Each selection replaces GroupMethodics with a new collection filtered on the group's
            // Id, and clearing the selection sets it to null.
            set
            {
                selectedGroup = value;
                OnPropertyChanged<vmMethodicCmptGroups>(o => o.SelectedGroup);
                if (selectedGroup == null)
                    GroupMethodics = null;
                else
                    GroupMethodics = new VirtualizingCollection<Methodic>(new DataAccess.Providers.ItemsProvider<Methodic>(o => o.IdMethodicCmptGroup == selectedGroup.Id));
            }
        }

        public vmMethodicCmptGroups()
        {
            DisplayName = "Группы совместимости методик";
            RecordName = "Группа совместимости методик";
            App.EventsManager.MethodicsChanged += EventsManager_MethodicsChanged;
        }

        protected override void OnDispose()
        {
            // Detaching the handler stops the application-wide event from holding on to this view
            // model and refreshing it after disposal.
            App.EventsManager.MethodicsChanged -= EventsManager_MethodicsChanged;
            base.OnDispose();
        }

        void EventsManager_MethodicsChanged(object sender, EventArgs e)
        {
            // GroupMethodics is null while no group is selected, so there is nothing to refresh
            // then.
            if (GroupMethodics != null)
                GroupMethodics.Refresh();
        }

        protected override void OnRemoveExecute(object obj)
        {
            base.OnRemoveExecute(obj);
            // The change is broadcast after the base removal, so any subscriber reloads without
            // the removed groups.
            MethodicConstructor.App.EventsManager.SendMethodicCmptGroupsChanged(this);
        }

        public void MoveMethodicsToGroup(List<Methodic> methodics, MethodicCmptGroup methodicCmptGroup)
        {
            try
            {
                // A null group or a null list makes the method return without doing anything.
                if (methodicCmptGroup == null || methodics == null)
                    return;
                foreach (var methodic in methodics)
                {
                    // Each method is saved on its own. If a later save throws, the methods saved
                    // before it stay saved.
                    methodic.IdMethodicCmptGroup = methodicCmptGroup.Id;
                    methodic.Save();
                }
                methodicCmptGroup.OnPropertyChanged("Methodics");
                // The shown group's methods (EventsManager_MethodicsChanged) and the methods list reload on this.
                App.EventsManager.SendMethodicsChanged(this);
            }
            catch (Exception ex)
            {
                // Exceptions are passed to UnknownException instead of being rethrown.
                new UnknownException(ex);
            }
        }

        /// <summary>
        /// Removal is refused as soon as any group still has a method whose IdMethodicCmptGroup
        /// matches it, and the message names that method.
        /// </summary>
        protected override bool CheckBeforeRemove(List<MethodicCmptGroup> recordsToRemove)
        {
            foreach (MethodicCmptGroup methodicCmptGroup in recordsToRemove)
            {
                var methodic = Methodic.SingleOrDefault(o => o.IdMethodicCmptGroup == methodicCmptGroup.Id);
                if (methodic != null)
                {
                    MessageBox.Show(string.Format("Группа совместимости методик \"{0}\" не может быть удалена потому, что в неё входит методика \"{1}\". Чтобы удалить данную группу совместимости, удалите сначала все методики, входящие в неё.", methodicCmptGroup.Name1, methodic.Name1), "Внимание");
                    return false;
                }
            }
            return true;
        }
    }
}
