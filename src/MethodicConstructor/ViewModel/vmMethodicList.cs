/*
 * Presents the list of methods as a workspace, with commands to create, open, remove, mark as
 * ready, publish, export and import methods. The list comes from one virtualized collection. Four
 * application events all lead to NeedRefresh, which refreshes that collection; they are subscribed
 * in the constructor and unsubscribed in OnDispose. Opening a method either activates the
 * vmMethodicEdit workspace that already shows it or adds a new one with a fresh copy read from the
 * database.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using ControlLibrary.Popups;
using DataAccess.Entities;
using DataAccess.Managers;
using DataAccess.Providers;
using Utilities.MVVM;
using MethodicConstructor.View;
using MethodicCreationLib.ViewModel;
using MethodicCreationLib.MethodicExchange;
using MethodicUnit = DataAccess.Entities.Methodic;
using Utilities.DataVirtualization;
using MethodicConstructor;
using SubSonic.Query;

namespace MethodicConstructor.ViewModel
{
    public class vmMethodicList : MultiViewWorkspace<viewMethodicList>
    {
        #region commands

        /// <summary>
        /// Every read of a command property builds a new command object.
        /// </summary>
        public ObjectRelayCommand AddMethodicCommand
        {
            get
            {
                return new ObjectRelayCommand(OnAddMethodicExecute);
            }
        }

        protected void OnAddMethodicExecute(object obj)
        {
            try
            {
                // Passing null makes EditMethodic open a blank, new Methodic.
                EditMethodic(null);
            }
            catch (Exception ex)
            {
                new CommonLib.UnknownException(ex);
            }
        }

        public ObjectRelayCommand EditMethodicCommand
        {
            get
            {
                return new ObjectRelayCommand(OnEditMethodicExecute, OnEditMethodicCanExecute);
            }
        }

        protected void OnEditMethodicExecute(object methodic)
        {
            try
            {
                EditMethodic((Methodic)methodic);
            }
            catch (Exception ex)
            {
                new CommonLib.UnknownException(ex);
            }
        }

        protected static bool OnEditMethodicCanExecute(object methodic)
        {
            return methodic != null && methodic is Methodic;
        }

        public RelayCommand<IEnumerable> RemoveMethodicCommand
        {
            get
            {
                return new RelayCommand<IEnumerable>(OnRemoveMethodicExecute, OnRemoveMethodicCanExecute);
            }
        }

        /// <summary>
        /// Nothing is removed unless the user answers Yes. Selected items that are not a Methodic
        /// are skipped. The MethodicsChanged broadcast also reaches this instance's NeedRefresh
        /// handler.
        /// </summary>
        protected void OnRemoveMethodicExecute(IEnumerable methodicsToRemove)
        {
            try
            {
                if (MessageBox.Show("Вы уверены, что хотите удалить выбранные методики?", "Внимание", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    foreach (var obj in methodicsToRemove)
                    {
                        var methodic = obj as Methodic;
                        if (methodic != null)
                            MethodicManager.Remove(methodic);
                    }
                    Methodics.Refresh();
                    App.EventsManager.SendMethodicsChanged(this);
                }
            }
            catch (Exception ex)
            {
                new CommonLib.UnknownException(ex);
            }

        }

        /// <summary>
        /// The command is enabled as soon as the selection yields one item of any type.
        /// </summary>
        protected static bool OnRemoveMethodicCanExecute(IEnumerable methodicsToRemove)
        {
            if (methodicsToRemove != null)
                foreach (var methodic in methodicsToRemove)
                    return true;
            return false;
        }

        public RelayCommand<IEnumerable> MakeMethodicStatusCompleteCommand
        {
            get
            {
                return new RelayCommand<IEnumerable>(OnMakeMethodicStatusCompleteExecute, OnMakeMethodicStatusCompleteCanExecute);
            }
        }

        /// <summary>
        /// Each method has its own try block, so a failure on one method does not stop the rest.
        /// </summary>
        protected static void OnMakeMethodicStatusCompleteExecute(IEnumerable methodics)
        {
            foreach (var methodicObj in methodics)
            {
                try
                {
                    var methodic = methodicObj as Methodic;
                    if (methodic != null)
                    {
                        string errorMessage;
                        // Because of short-circuiting, methods in PublishingCompleted skip the
                        // check and go back to CompleteForPublish. The else branch is reached only
                        // after CheckMethodicForComplete has run, so errorMessage is assigned
                        // there.
                        if (methodic.Status == (int)MethodicDescriptionLib.E_MethodicStatus.PublishingCompleted || CheckMethodicForComplete(methodic, out errorMessage))
                        {
                            methodic.Status = (int)MethodicDescriptionLib.E_MethodicStatus.CompleteForPublish;
                            methodic.Save();
                        }
                        else
                            MessageBox.Show(string.Format("Методике {0} не может бфть присвоен статус \"Готова\": {1}", methodic.Name1, errorMessage));
                    }
                }
                catch (Exception ex)
                {
                    new CommonLib.UnknownException(ex);
                }
            }
        }

        /// <summary>
        /// Enabled when at least one selected method is not already ready for publication.
        /// </summary>
        protected static bool OnMakeMethodicStatusCompleteCanExecute(IEnumerable methodics)
        {
            if (methodics != null)
                foreach (var methodicObj in methodics)
                {
                    var methodic = methodicObj as Methodic;
                    if (methodic != null)
                    {
                        var status = (MethodicDescriptionLib.E_MethodicStatus)methodic.Status;
                        if (status != MethodicDescriptionLib.E_MethodicStatus.CompleteForPublish)
                            return true;
                    }
                }
            return false;
        }

        public RelayCommand<IEnumerable> SendToPublicationCommand
        {
            get
            {
                return new RelayCommand<IEnumerable>(OnSendToPublicationExecute, OnSendToPublicationCanExecute);
            }
        }

        protected static void OnSendToPublicationExecute(IEnumerable methodics)
        {
            List<Methodic> methodicsForExport = new List<Methodic>();
            // Only methods in CompleteForPublish are passed to the export.
            foreach (Methodic methodic in methodics)
            {
                if (methodic.Status == (int)MethodicDescriptionLib.E_MethodicStatus.CompleteForPublish)
                    methodicsForExport.Add(methodic);
            }
            List<Methodic> exportedMethodics;
            Dictionary<Methodic, Exception> errors;
            string message;
            if (MethodicPackageExport.ExportMethodics(methodicsForExport, true, out exportedMethodics, out errors, out message, false))
            {
                StringBuilder sb = new StringBuilder("Следующие методики были успешно экспортированы и им присвоен статус \"На публикации\":");
                foreach (Methodic methodic in exportedMethodics)
                {
                    // Only the methods that the export reports as exported are moved to
                    // PublishingCompleted and saved.
                    methodic.Status = (int)MethodicDescriptionLib.E_MethodicStatus.PublishingCompleted;
                    methodic.Save();
                    sb.AppendLine().Append(methodic.Name1);
                }
                MessageBox.Show(sb.ToString(), "Экспорт", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            // Errors are shown whatever ExportMethodics returned, so after a partial success both
            // the success box and the error box can appear.
            if (errors.Count > 0)
            {
                StringBuilder errorMessage = new StringBuilder("При экспорте методик произошли ошибки:");
                foreach (var pair in errors)
                {
                    errorMessage.AppendLine().AppendFormat("{0} - \"{1}\"", pair.Key, pair.Value.Message);
                }
                MessageBox.Show(errorMessage.ToString(), "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Enabled when at least one selected method is ready for publication.
        /// </summary>
        protected static bool OnSendToPublicationCanExecute(IEnumerable methodics)
        {
            if (methodics != null)
                foreach (Methodic methodic in methodics)
                {
                    if (methodic != null && methodic.Status == (int)MethodicDescriptionLib.E_MethodicStatus.CompleteForPublish)
                        return true;
                }
            return false;
        }

        public RelayCommand<IEnumerable> ExportMethodicCommand
        {
            get
            {
                return new RelayCommand<IEnumerable>(OnExportMethodicExecute, OnExportMethodicCanExecute);
            }
        }

        protected static void OnExportMethodicExecute(IEnumerable methodics)
        {
            List<long> ids = new List<long>();
            foreach (Methodic methodic in methodics)
            {
                ids.Add(methodic.Id);
            }
            // The selected methods are read again from the database by Id, so the export works on
            // the rows as they are stored now, not on the list's in-memory objects. The
            // can-execute check guarantees at least one Id.
            List<Methodic> methodicsForExport = new Select(new MethodicConstructorDB().Provider).From<Methodic>().Where(MethodicsTable.IdColumn).In(ids).ToList<Methodic>();
            List<Methodic> exportedMethodics;
            Dictionary<Methodic, Exception> errors;
            string message;
            if (MethodicPackageExport.ExportMethodics(methodicsForExport, true, out exportedMethodics, out errors, out message, false))
            {
                MessageBox.Show("Экспорт успешно завершён", "Экспорт", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            if (errors.Count > 0)
            {
                StringBuilder errorMessage = new StringBuilder("При экспорте методик произошли ошибки:");
                foreach (var pair in errors)
                {
                    errorMessage.AppendLine().AppendFormat("{0} - \"{1}\"", pair.Key, pair.Value.Message);
                }
                MessageBox.Show(errorMessage.ToString(), "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        protected static bool OnExportMethodicCanExecute(IEnumerable methodics)
        {
            if (methodics != null)
                foreach (Methodic methodic in methodics)
                    return true;
            return false;
        }

        public ObjectRelayCommand ImportMethodicCommand
        {
            get
            {
                return new ObjectRelayCommand(OnImportMethodicExecute);
            }
        }

        protected void OnImportMethodicExecute(object obj)
        {
            try
            {
                // A false result means no success message is shown; the list is still refreshed in
                // finally.
                if (MethodicPackageImport.ImportMethodics())
                {
                    MessageBox.Show("Методики успешно импортирована.");
                }
            }
            catch (Exception ex)
            {
                new CommonLib.UnknownException(ex);
                MessageBox.Show("При импорте методики произошли ошибки.");
            }
            finally
            {
                // The refresh runs after success, after failure and after a false result alike.
                Methodics.Refresh();
            }
        }

        #endregion

        #region constructors

        public vmMethodicList()
        {
            DisplayName = "Список методик";

            // Changes to methods, method groups, compatibility groups and analysis templates all
            // refresh the list.
            App.EventsManager.MethodicsChanged += NeedRefresh;
            App.EventsManager.MethodicGroupsChanged += NeedRefresh;
            App.EventsManager.MethodicCmptGroupsChanged += NeedRefresh;
            App.EventsManager.AnalisysTemplatesChanged += NeedRefresh;
        }

        protected override void OnDispose()
        {
            // Each event subscribed in the constructor is removed again here, so the
            // application-wide manager no longer refreshes a disposed list.
            App.EventsManager.MethodicsChanged -= NeedRefresh;
            App.EventsManager.MethodicGroupsChanged -= NeedRefresh;
            App.EventsManager.MethodicCmptGroupsChanged -= NeedRefresh;
            App.EventsManager.AnalisysTemplatesChanged -= NeedRefresh;
            base.OnDispose();
        }

        void NeedRefresh(object sender, EventArgs e)
        {
            Refresh();
        }

        private void Refresh()
        {
            // Errors are caught here so a failing refresh does not propagate into the code that
            // raised the event.
            try
            {
                Methodics.Refresh();
            }
            catch (Exception ex)
            {
                new CommonLib.UnknownException(ex);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The collection is created once and never replaced, so Refresh reloads it in place. Its
        /// items come from MethodicForDevItemsProvider.
        /// </summary>
        readonly VirtualizingCollection<Methodic> allmethodics = new VirtualizingCollection<Methodic>(new MethodicForDevItemsProvider());
        /// <summary>
        /// Загруженые в систему методики
        /// </summary>
        public VirtualizingCollection<Methodic> Methodics
        {
            get
            {
                return allmethodics;
            }
        }

        #endregion

        #region Methods

        protected void EditMethodic(Methodic methodic)
        {
            try
            {
                // An existing method that is already open in a vmMethodicEdit workspace, matched
                // by Id, is activated instead of being opened a second time.
                if (methodic != null)
                {
                    //Проверяем открыта ли методика в данный момент
                    foreach (IMultiViewWorkspace workspace in App.MainViewModel.Workspaces)
                    {
                        var vm = workspace as vmMethodicEdit;
                        if (vm != null && vm.Methodic.Id == methodic.Id)
                        {
                            App.MainViewModel.SetActiveWorkspace(vm);
                            return;
                        }
                    }
                }
                ProgressBarDialog.Show();
                // An existing method is read again by Id so the editor works on a fresh copy; if
                // no row matches, SingleOrNew yields a new Methodic.
                methodic = methodic == null ? new Methodic() : Methodic.SingleOrNew(o => o.Id == methodic.Id);
                vmMethodicEdit methodicEdit = new vmMethodicEdit(methodic);
                App.MainViewModel.Workspaces.Add(methodicEdit);
                App.MainViewModel.SetActiveWorkspace(methodicEdit);
            }
            catch (Exception ex)
            {
                new CommonLib.UnknownException(ex);
            }
            finally
            {
                ProgressBarDialog.Hide();
            }
        }


        /// <summary>
        /// Returns true with an empty message for every method, so
        /// OnMakeMethodicStatusCompleteExecute sets CompleteForPublish on each Methodic it receives
        /// and never shows its error message.
        /// </summary>
        protected static bool CheckMethodicForComplete(Methodic methodic, out string errorMessage)
        {
            errorMessage = "";
            return true;
        }

        #endregion
    }
}
