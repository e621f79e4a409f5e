/*
 * Edits an analysis template record through local copies of its name, analyzer model and file.
 * SelectFileCommand fills filePath and fileName from a file dialog. SaveCommand checks its inputs
 * in a fixed order and stops at the first warning: name not blank, name not used by another
 * template, model chosen, a file either newly chosen or already stored. Only after all four pass
 * does it write the record and store the chosen file through ResourceProvider. It then saves the
 * record, raises AnalisysTemplateSaved, notifies App.EventsManager and closes the workspace.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CommonLib;
using DataAccess.Entities;
using DataAccess.Providers;
using DeviceDriverLib;
using DeviceManager;
using MethodicConstructor.Helpers;
using MethodicConstructor.View;
using Microsoft.Win32;
using Utilities.MVVM;

namespace MethodicConstructor.ViewModel
{
    /// <summary>
    /// Импорт и изменение шаблона проведения анализа: наименование, модель анализатора и файл шаблона.
    /// Изменения переносятся в запись только при сохранении
    /// </summary>
    public class vmAnalisysTemplateEdit : MultiViewWorkspace<viewAnalisysTemplateEdit>
    {
        /// <summary>
        /// The record being edited; for an import it is a fresh AnalisysTemplate created in the
        /// constructor.
        /// </summary>
        private readonly AnalisysTemplate template;
        private readonly bool isDeviceModelSelectable;
        private string name;
        private DeviceModel deviceModel;
        /// <summary>
        /// Name shown to the user: the stored resource name at first, then the name of a newly
        /// chosen file.
        /// </summary>
        private string fileName;
        /// <summary>
        /// Full path of a file chosen in this session; null means no new file was chosen and the
        /// stored one is kept on save.
        /// </summary>
        private string filePath;

        /// <summary>
        /// Событие сохранения шаблона
        /// </summary>
        public event EventHandler<AnalisysTemplateSavedEventArgs> AnalisysTemplateSaved;

        #region constructors

        /// <summary>
        /// template = null - новый шаблон для модели deviceModel; модель выбирается из списка,
        /// если она не задана
        /// </summary>
        public vmAnalisysTemplateEdit(DeviceModel deviceModel, AnalisysTemplate template)
        {
            this.template = template != null ? template : new AnalisysTemplate();
            // Checks the template parameter, not the field, so a null argument gives the import
            // title even though the field is never null.
            DisplayName = template != null ? "Шаблон проведения анализа" : "Импорт шаблона проведения анализа";
            isDeviceModelSelectable = deviceModel == null;
            // When no model is passed, the model is looked up by the name stored in the template.
            this.deviceModel = deviceModel != null ? deviceModel : DeviceModelManager.GetDeviceModel(this.template.DeviceModelName);
            name = this.template.Name;

            Resource resource = this.template.Resource;
            if (resource != null)
            {
                fileName = resource.Name;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Наименование шаблона
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Модели анализаторов для выбора
        /// </summary>
        public List<DeviceModel> DeviceModels
        {
            get { return DeviceModelManager.DeviceModels; }
        }

        /// <summary>
        /// Модель анализатора выбирается, если она не была задана при создании
        /// </summary>
        public bool IsDeviceModelSelectable
        {
            get { return isDeviceModelSelectable; }
        }

        /// <summary>
        /// Модель анализатора шаблона
        /// </summary>
        public DeviceModel DeviceModel
        {
            get { return deviceModel; }
            set
            {
                deviceModel = value;
                OnPropertyChanged("DeviceModel");
            }
        }

        /// <summary>
        /// Имя файла шаблона (выбранного или сохранённого)
        /// </summary>
        public string FileName
        {
            get { return fileName; }
        }

        #endregion

        #region commands

        /// <summary>
        /// Выбор файла шаблона
        /// </summary>
        public ObjectRelayCommand SelectFileCommand
        {
            get { return new ObjectRelayCommand(OnSelectFileExecute); }
        }

        protected void OnSelectFileExecute(object obj)
        {
            try
            {
                OpenFileDialog dialog = new OpenFileDialog();
                dialog.Filter = "Файлы шаблонов|*.*";
                // A cancelled dialog returns false or null and leaves the previous selection
                // untouched.
                if (dialog.ShowDialog() == true)
                {
                    filePath = dialog.FileName;
                    // Only the bare name is shown; the full path is kept in filePath for saving.
                    fileName = Path.GetFileName(filePath);
                    OnPropertyChanged("FileName");
                }
            }
            catch (Exception ex)
            {
                // Errors are handed to UnknownException instead of being rethrown, so the command
                // never throws to the view.
                new UnknownException(ex);
            }
        }

        /// <summary>
        /// Сохранение шаблона и его файла
        /// </summary>
        public ObjectRelayCommand SaveCommand
        {
            get { return new ObjectRelayCommand(OnSaveExecute); }
        }

        protected void OnSaveExecute(object obj)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(name))
                {
                    MCDialogs.ShowWarning("Задайте наименование шаблона проведения анализа.");
                    return;
                }
                // The predicate captures these local copies rather than the fields.
                string _name = name;
                long _id = template.Id;
                // The record's own Id is excluded, so re-saving a template under its current name
                // passes.
                if (AnalisysTemplate.Exists(o => o.Name == _name && o.Id != _id))
                {
                    MCDialogs.ShowWarning("Шаблон проведения анализа с заданным наименованием уже существует. Задайте другое наименование.");
                    return;
                }
                if (deviceModel == null)
                {
                    MCDialogs.ShowWarning("Выберите модель анализатора.");
                    return;
                }
                // A file is required only when neither a new file is chosen nor a resource is
                // already linked. Example: editing a template with IdResource set and no new file
                // passes, and the stored file stays.
                if (filePath == null && template.IdResource == null)
                {
                    MCDialogs.ShowWarning("Выберите файл шаблона.");
                    return;
                }

                // Edited values reach the record only at this point; every early return above
                // leaves the record unchanged.
                template.Name = name;
                template.DeviceModelName = deviceModel.Name;
                // A newly chosen file replaces the stored one; SaveFiles sets IdResource before the
                // record is saved.
                if (filePath != null)
                {
                    ResourceProvider.SaveFiles(template, new List<string> { filePath });
                }
                template.Save();

                // The event fires only after a successful save, and before the global change
                // notification and the closing of the workspace.
                if (AnalisysTemplateSaved != null)
                    AnalisysTemplateSaved(this, new AnalisysTemplateSavedEventArgs(template));
                App.EventsManager.SendAnalisysTemplatesChanged(this);
                // The editor closes only on success; a warning or an exception leaves it open for
                // correction.
                CloseCommand.Execute(null);
            }
            catch (Exception ex)
            {
                new UnknownException(ex);
            }
        }

        #endregion
    }
}
