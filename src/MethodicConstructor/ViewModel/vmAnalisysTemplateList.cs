/*
 * View model for the list of analysis templates, letting the user edit, import, delete and, in
 * selection mode, pick a template. Edit and import both show a vmAnalisysTemplateEdit in place of
 * the list through ChangeContent and subscribe to its saved and close events. A save updates the
 * shared analisysTemplates collection, and a close returns to the list through
 * RestorePreviousContent. Deletion asks for confirmation, refuses if any chosen template belongs
 * to a MethodicCmptGroup, then removes records, linked resources and list entries. Selection
 * raises AnalisysTemplateSelected and closes the workspace.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Utilities.MVVM;
using DataAccess.Entities;
using System.Collections.ObjectModel;
using MethodicConstructor.View;
using DeviceDriverLib;
using CommonLib;
using ControlLibrary.Popups.MessageBox;
using MethodicCreationLib;

namespace MethodicConstructor.ViewModel
{
    public class vmAnalisysTemplateList : MultiViewWorkspace<viewAnalisysTemplateList>
    {
       public vmAnalisysTemplateList() 
       {
           this.DisplayName = "Список шаблонов проведения анализа";
       }

        /// <summary>
        /// Chains to the parameterless constructor so DisplayName is set before the mode flag is
        /// stored.
        /// </summary>
        public vmAnalisysTemplateList(bool isInSelectionMode) : this()
        {
            try
            {
                this.isInSelectionMode = isInSelectionMode;
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }


        /// <summary>
        /// Событие выбора профиля
        /// </summary>
        public event EventHandler<AnalisysTemplateSelectedEventArgs> AnalisysTemplateSelected;

        /// <summary>
        /// Fixed at construction; when false, SelectAnalisysTemplateCommand can never execute.
        /// </summary>
        private readonly bool isInSelectionMode;
        public bool IsInSelectionMode
        {
            get { return isInSelectionMode; }
        }

        /// <summary>
        /// Список профилей
        /// </summary>
        ObservableCollection<AnalisysTemplate> analisysTemplates = new ObservableCollection<AnalisysTemplate>(AnalisysTemplate.All().ToList()); 
        /// <summary>
        /// Filled once from AnalisysTemplate.All() when the instance is created; the setter raises
        /// no change notification, so the saved-template handler calls OnPropertyChanged itself.
        /// </summary>
        public ObservableCollection<AnalisysTemplate> AnalisysTemplates
        {
            get { return analisysTemplates; }
            set { analisysTemplates = value; }
        }

        /// <summary>
        /// Each read of this property builds a new RelayCommand, so every binding gets its own
        /// command instance.
        /// </summary>
        public RelayCommand<DeviceModel> ImportAnalisysTemplateCommand
        {
            get { return new RelayCommand<DeviceModel>(OnImportAnalisysTemplateExecute); }
        }
        /// <summary>
        /// Import is an edit with a device model and no existing template, handled in
        /// ImportAnalisysTemplate.
        /// </summary>
        protected void OnImportAnalisysTemplateExecute(DeviceModel deviceModel)
        {
            ImportAnalisysTemplate(deviceModel);
        }

        /// <summary>
        /// Редактирование
        /// </summary>
        public RelayCommand<AnalisysTemplate> EditAnalisysTemplateCommand
        {
            get { return new RelayCommand<AnalisysTemplate>(OnEditAnalisysTemplateExecute, OnEditAnalisysTemplateCanExecute); }
        }
        protected void OnEditAnalisysTemplateExecute(AnalisysTemplate at)
        {
            try
            {
                // A null device model with an existing template opens the editor on that template
                // rather than importing a new one.
                vmAnalisysTemplateEdit _vmAnalisysTemplateEdit = new vmAnalisysTemplateEdit(null, at);
                _vmAnalisysTemplateEdit.AnalisysTemplateSaved += analisysTemplateEdit_AnalisysTemplateSaved;
                _vmAnalisysTemplateEdit.RequestClose += analisysTemplateEdit_RequestClose;
                base.ChangeContent(_vmAnalisysTemplateEdit);
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }
        protected bool OnEditAnalisysTemplateCanExecute(AnalisysTemplate at)
        {
            return at != null;
        }


        /// <summary>
        /// Удаление 
        /// </summary>
        public RelayCommand<IEnumerable> RemoveAnalisysTemplatesCommand
        {
           get { return new RelayCommand<IEnumerable>(OnRemoveAnalisysTemplatesExecute, OnRemoveAnalisysTemplatesCanExecute); }
        }
        protected void OnRemoveAnalisysTemplatesExecute(IEnumerable analisysTemplatesToRemove)
        {
            try
            {
                // Nothing is changed unless the user answers YES.
                if (MessageDialog.AskQuestion("Вы уверены, что хотите удалить выбранные шаблоны проведения анализа?", "Внимание") == MessageDialogResult.YES)
                {

                    // OfType drops items that are not AnalisysTemplate, and ToArray copies the
                    // selection before anything is removed from analisysTemplates.
                    var templatesToRemove = analisysTemplatesToRemove.OfType<AnalisysTemplate>().ToArray();

                    // The first pass checks every chosen template before any is deleted: for
                    // example, if three are chosen and the second is used by a group, a warning
                    // names it and none of the three is deleted.
                    foreach (AnalisysTemplate p in templatesToRemove)
                    {
                        var _id = p.Id;
                        var group = MethodicCmptGroup.SingleOrDefault(o => o.IdAnalisysTemplate == _id);
                        if (group != null)
                        {
                            MessageDialog.ShowWarning(string.Format("Шаблон проведения анализа \"{0}\" не может быть удалён потому, что он используется группой совместимости методик \"{1}\"", p.Name, group.Name1), "Внимание");
                            return;
                        }
                    }

                    foreach (AnalisysTemplate p in templatesToRemove)
                    {
                        #region Удаление 

                        // Удаление самого профиля
                        var _id = p.Id;
                        // The stored record is deleted first, then the entry in the bound list.
                        AnalisysTemplate.Delete(o => o.Id == _id);
                        analisysTemplates.Remove(p);

                        // Удаление связанного файла
                        if (p.IdResource != null)
                        {
                            var _idRes = p.IdResource.Value;
                            Resource.Delete(o => o.Id == _idRes);
                            DataAccess.Providers.ResourceProvider.DeleteFile(_idRes);
                        }
                        #endregion
                    }
                    // Sent once after all deletions, not once per template.
                    App.EventsManager.SendAnalisysTemplatesChanged(this);
                }
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }
        /// <summary>
        /// Only null is rejected; an empty selection still shows the question, deletes nothing, and
        /// still sends the change notification.
        /// </summary>
        protected bool OnRemoveAnalisysTemplatesCanExecute(IEnumerable analisysTemplatesToRemove)
        {
            return analisysTemplatesToRemove != null; 
        }
      
        /// <summary>
        /// Выбор профиля
        /// </summary>
        public RelayCommand<AnalisysTemplate> SelectAnalisysTemplateCommand
        {
            get { return new RelayCommand<AnalisysTemplate>(OnSelectAnalisysTemplateExecute, OnSelectAnalisysTemplateCanExecute); }
        }
        protected void OnSelectAnalisysTemplateExecute(AnalisysTemplate analisysTemplate)
        {

            try
            {
                // Subscribers receive the template before the workspace closes.
                if (AnalisysTemplateSelected != null)
                    AnalisysTemplateSelected(this, new AnalisysTemplateSelectedEventArgs(analisysTemplate));
                this.CloseCommand.Execute(null);
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }
        protected bool OnSelectAnalisysTemplateCanExecute(AnalisysTemplate analisysTemplate)
        {
            // Requires selection mode and a chosen template, so the command stays disabled in
            // plain list mode.
            return isInSelectionMode && analisysTemplate != null;
        }

        protected void ImportAnalisysTemplate(DeviceModel deviceModel)
        {
            try
            {
                var vm = new vmAnalisysTemplateEdit(deviceModel, null);
                vm.AnalisysTemplateSaved += analisysTemplateEdit_AnalisysTemplateSaved;
                vm.RequestClose += analisysTemplateEdit_RequestClose;
                base.ChangeContent(vm);
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }

        /// <summary>
        /// Handles the editor's close request for both edit and import by returning to the list
        /// view.
        /// </summary>
        private void analisysTemplateEdit_RequestClose(object sender, EventArgs e)
        {
            try
            {
                base.RestorePreviousContent();
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }

        private void analisysTemplateEdit_AnalisysTemplateSaved(object sender, AnalisysTemplateSavedEventArgs e)
        {
            try
            {
                // Contains and IndexOf use the template type's equality. A template not already in
                // the list is appended; an existing one is replaced at the same index, so its
                // position in the list is kept.
                if (!analisysTemplates.Contains(e.SavedAnalisysTemplate))
                    analisysTemplates.Add(e.SavedAnalisysTemplate);
                else
                {
                    int index = analisysTemplates.IndexOf(e.SavedAnalisysTemplate);
                    analisysTemplates[index] = e.SavedAnalisysTemplate;
                }
                OnPropertyChanged("AnalisysTemplates");
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }
    }
}
