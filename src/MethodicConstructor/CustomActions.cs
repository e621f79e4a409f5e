/*
 * Static entry points for the shell's actions. Creating a methodic opens an edit workspace on a
 * new, empty entity. Importing runs the package import and then broadcasts a methodics-changed
 * event. Template import finds or opens the template list workspace, makes it active, and runs its
 * import command there. All three act on the shared workspace list in App.MainViewModel.
 */
using System.Windows;
using Utilities.MVVM;
using MethodicConstructor.ViewModel;
using DataAccess.Entities;
using System.Windows.Controls;
using MethodicCreationLib.MethodicExchange;

namespace MethodicConstructor
{
    public static class CustomActions
    {
        /// <summary>
        /// Создание новой методики
        /// </summary>
        public static void AddMethodic()
        {
            App.MainViewModel.AddActiveWorkspace(new vmMethodicEdit(new Methodic()));
        }

        public static void ImportMethodic()
        {
            if (MethodicPackageImport.ImportMethodics())
            {
                System.Windows.MessageBox.Show("Методики успешно импортированы.");
            }

            // The event is sent whatever ImportMethodics returned, so listeners reload their
            // methodic lists even when nothing was imported.
            App.EventsManager.SendMethodicsChanged(null);

        }

        /// <summary>
        /// Импорт шаблона анализа
        /// </summary>
        public static void AddAnalisysTemplate()
        {
            // Reusing an open list workspace keeps one template list at most; a new one is created
            // only when the lookup returns null.
            vmAnalisysTemplateList vm = App.MainViewModel.GetWorkspace<vmAnalisysTemplateList>();

            if (vm == null)
            {
                vm = new vmAnalisysTemplateList();
                App.MainViewModel.AddActiveWorkspace(vm);
            }
            // An open list is brought forward, so the import is seen where it runs.
            App.MainViewModel.SetActiveWorkspace(vm);

            vm.ImportAnalisysTemplateCommand.Execute(null);

        }
    }
}
