/*
 * Boots the WPF application. The static constructor migrates user settings once and starts file
 * logging. OnStartup prepares the shell window, shared styles, the registered workspace functions
 * and the database connection, then shows a login window. Startup continues in
 * loginViewModel_LoginSucceed, which stores the user, builds the main view model from that user's
 * rights and shows the main window. The process ends when the login window closes without
 * _loginSucceed set, or when the main view model requests closing.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using sysConfig = System.Configuration;
using System.Windows.Controls.Ribbon;
using ControlLibrary.Popups;
using MethodicConstructor.Helpers;
using MethodicConstructor.Menu;
using MethodicConstructor.ViewModel;
using Utilities;
using CommonLib;
using Utilities.FTPHelpers;
using Utilities.Xaml;
using MethodicCreationLib.View;
using MethodicCreationLib.ViewModel;
using CommonLib.ExceptionViewer;
using ZensatecCommonControls.DbConnectionControls;
using ControlLibrary.FileControls;
using ControlLibrary.SpecialControls;
using DataAccess.Entities;
using DataAccess.Enums;
using MethodicCreationLib;
using FunctionsManager;
using FunctionsManager.Functions;
using System.Windows.Data;
using FunctionsManager.Menu;

namespace MethodicConstructor
{
    // ReSharper disable RedundantExtendsListEntry
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application, ISimpleLogger
    // ReSharper restore RedundantExtendsListEntry
    {
        /// <summary>
        /// Assigned only after a successful login, so it is null while the login window is open.
        /// </summary>
        public static vmMain MainViewModel;
        /// <summary>
        /// Scratch folder under the user's temp path. OnStartup deletes and recreates it on every
        /// start, so its contents never survive between runs.
        /// </summary>
        public static readonly String TempMatrixAutoFillFolder = String.Format("{0}\\CDTempMatrixAutoFillDir", Path.GetTempPath());
        public static System.Windows.Forms.ColorDialog AppColorDialog = new System.Windows.Forms.ColorDialog();
        public static System.Windows.Forms.FolderBrowserDialog AppFolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();

        private static User currentUser;

        private static MCEventsManager eventsManager;
        public static MCEventsManager EventsManager
        {
            get
            {
                // Created on first read and then reused for the rest of the process.
                eventsManager = eventsManager ?? new MCEventsManager();
                return eventsManager;
            }
        }

        /// <summary>
        /// Set once in loginViewModel_LoginSucceed and null until then.
        /// </summary>
        public static User CurrentUser
        {
            get { return currentUser; }
        }

        static App()
        {
            // The marker file in the program folder limits the settings upgrade to starts where
            // the marker is missing. It is written only after Save returns, so a throwing upgrade
            // runs again on the next start. Without the marker, Upgrade and Save would run on
            // every launch.
            var upgradedDirFlag = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "upgraded");
            if (!System.IO.File.Exists(upgradedDirFlag))
            {
                MethodicConstructor.Properties.Settings.Default.Upgrade();
                MethodicConstructor.Properties.Settings.Default.Save();
                System.IO.File.WriteAllText(upgradedDirFlag, "ok");
            }


            // WPF formats bound values with en-US by default. Overriding the Language metadata for
            // every FrameworkElement makes numbers and dates follow the current culture instead.
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));

            var appLogFolder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
              Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName));
            // An empty log path falls back to LocalApplicationData plus the executable name
            // without extension plus Logs. This default is kept only in memory until a later
            // Settings.Save writes it, such as the one after login.
            if (String.IsNullOrEmpty(MethodicConstructor.Properties.Settings.Default.LogFilesPath))
            {
                MethodicConstructor.Properties.Settings.Default.LogFilesPath = System.IO.Path.Combine(appLogFolder,"Logs");
            }

            // The folder must exist before ApplicationLogger.Initialize points at a file inside
            // it.
            if (!Directory.Exists(MethodicConstructor.Properties.Settings.Default.LogFilesPath))
            {
                Directory.CreateDirectory(MethodicConstructor.Properties.Settings.Default.LogFilesPath);
            }
            ApplicationLogger.Initialize( LogLevel.All, System.IO.Path.Combine(MethodicConstructor.Properties.Settings.Default.LogFilesPath,"appLogs.txt"));
        }
        private bool _loginSucceed = false;
        protected override void OnStartup(StartupEventArgs e)
        {
            //-------------- boot ---------
            MainWindow = Environment.OSVersion.Version.Major >= 6 ? new RibbonWindow() { Background = Brushes.White } : new Window();
            // The main window is a RibbonWindow on OS major version 6 or later, else a plain
            // Window. It is assigned before the login window exists, so the login window never
            // becomes MainWindow and closing it alone does not trigger this shutdown mode.
            ShutdownMode = ShutdownMode.OnMainWindowClose;

            // Hooked before the remaining startup work, so unhandled UI-thread exceptions from
            // here on reach the shared handler.
            this.Dispatcher.UnhandledException += ExceptionHandler.CatchUnhandledExceptions;

            // A recursive delete followed by a create empties whatever a previous run left in the
            // scratch folder.
            if (Directory.Exists(TempMatrixAutoFillFolder))
            {
                Directory.Delete(TempMatrixAutoFillFolder,true);
            }
            Directory.CreateDirectory(TempMatrixAutoFillFolder);

            base.OnStartup(e);
            int ftpPort;
            // FTP is set up only when the port setting parses as an integer. Otherwise
            // FileExchanger is left uninitialized and nothing is reported.
            if (int.TryParse(MethodicConstructor.Properties.Settings.Default.FtpPort, out ftpPort))
            {
                FileExchanger.InitializeWithUser(MethodicConstructor.Properties.Settings.Default.FtpIpAddress, ftpPort, MethodicConstructor.Properties.Settings.Default.FtpUser);
            }
            // The stored setting is a number that is cast to E_VisibleLanguage.
            LocalizationControls.MainLanguage = (E_VisibleLanguage)MethodicConstructor.Properties.Settings.Default.MainLanguage;
            // These static styles are assigned here, before the login or main views are created.
            OkCancelView.OkButtonStyle = XamlUtilites.GetResource<Style>("ResourceLibrary;component/ResDictionary.xaml", "ConfirmBtnStyle");
            OkCancelView.CancelButtonStyle = XamlUtilites.GetResource<Style>("ResourceLibrary;component/ResDictionary.xaml", "CloseBtnStyle");
            FileListSelector.SelectFolderButtonStyle = XamlUtilites.GetResource<Style>("ResourceLibrary;component/ResDictionary.xaml", "SmallOpenFolderBtnStyle");
            FileListSelector.SelectFilesButtonStyle = XamlUtilites.GetResource<Style>("ResourceLibrary;component/ResDictionary.xaml", "SmallOpenFilesBtnStyle");
            FileListSelector.ClearButtonStyle = XamlUtilites.GetResource<Style>("ResourceLibrary;component/ResDictionary.xaml", "SmallCloseBtnStyle");
            
            //------------- рабочие области функций ------------
            FunctionManager.Register(new VisualFunction(() => new vmMethodicList())
            {
                SystemName = "MethodicList",
                Name = "Методики",
                PathToSmallPic = new Uri("Images/16X16/methodics.png", UriKind.Relative),
                PathToLargePic = new Uri("Images/32X32/methodics.png", UriKind.Relative),
                WorkspaceType = typeof(vmMethodicList)
            });

            // A CustomActionVisualFunction carries a CustomActions method. Each VisualFunction
            // instead carries a factory lambda, so its workspace view model is only built when
            // that lambda is called, not during registration.
            FunctionManager.Register(new CustomActionVisualFunction(CustomActions.AddMethodic)
            {
                SystemName = "AddMethodic",
                Name = "Создать",
                PathToSmallPic = new Uri("Images/16X16/add.png", UriKind.Relative),
                PathToLargePic = new Uri("Images/32X32/add.png", UriKind.Relative)
            });

            FunctionManager.Register(new CustomActionVisualFunction(CustomActions.ImportMethodic)
            {
                SystemName = "ImportMethodic",
                Name = "Импортировать",
                PathToSmallPic = new Uri("Images/16X16/import.png", UriKind.Relative),
                PathToLargePic = new Uri("Images/32X32/import.png", UriKind.Relative)
            });

            FunctionManager.Register(new VisualFunction(() => new vmAnalisysTemplateList())
            {
                SystemName = "AnalisysTemplateList",
                Name = "Шаблоны проведения анализа",
                PathToSmallPic = new Uri("Images/16X16/template.png", UriKind.Relative),
                PathToLargePic = new Uri("Images/32X32/template.png", UriKind.Relative),
                WorkspaceType = typeof(vmAnalisysTemplateList)
            });
            FunctionManager.Register(new CustomActionVisualFunction(CustomActions.AddAnalisysTemplate)
            {
                SystemName = "AddAnalisysTemplate",
                Name = "Импортировать",
                PathToSmallPic = new Uri("Images/16X16/import.png", UriKind.Relative),
                PathToLargePic = new Uri("Images/32X32/import.png", UriKind.Relative)
            });

            // The user list is created for E_UserSystem.Constructor, the same system value the
            // login view model receives below.
            FunctionManager.Register(new VisualFunction(() => new vmUserList<vmConstructorUserEdit, viewConstructorUserEdit>(E_UserSystem.Constructor))
            {
                SystemName = "Users",
                Name = "Пользователи",
                PathToSmallPic = new Uri("Images/16X16/user.png", UriKind.Relative),
                PathToLargePic = new Uri("Images/32X32/user.png", UriKind.Relative),
                WorkspaceType = typeof(vmUserList<vmConstructorUserEdit, viewConstructorUserEdit>)
            });
            // The settings workspace gets both the per-user configuration opened at
            // PerUserRoamingAndLocal level and the live Settings.Default object.
            FunctionManager.Register(new VisualFunction(() => new vmSettingsEdit(System.Configuration.ConfigurationManager.OpenExeConfiguration(sysConfig.ConfigurationUserLevel.PerUserRoamingAndLocal), MethodicConstructor.Properties.Settings.Default))
            {
                SystemName = "Settings",
                Name = "Настройки",
                PathToSmallPic = new Uri("Images/16X16/options.png", UriKind.Relative),
                PathToLargePic = new Uri("Images/32X32/options.png", UriKind.Relative),
                WorkspaceType = typeof(vmSettingsEdit)
            });
            FunctionManager.Register(new VisualFunction(() => new vmMethodicGroups())
            {
                SystemName = "MethodicGroups",
                Name = "Группы методик",
                PathToSmallPic = new Uri("Images/16X16/methodicGroup.png", UriKind.Relative),
                PathToLargePic = new Uri("Images/32X32/methodicGroup.png", UriKind.Relative),
                WorkspaceType = typeof(vmMethodicGroups)
            });
            FunctionManager.Register(new VisualFunction(() => new vmMethodicCmptGroups())
            {
                SystemName = "MethodicCmptGroups",
                Name = "Группы совместимости методик",
                PathToSmallPic = new Uri("Images/16X16/compatibility.png", UriKind.Relative),
                PathToLargePic = new Uri("Images/32X32/compatibility.png", UriKind.Relative),
                WorkspaceType = typeof(vmMethodicCmptGroups)
            });

            FunctionManager.Register(new VisualFunction(() => new vmMatrixAutoFillFunctionList())
            {
                SystemName = "MatrixAutoFill",
                Name = "Автоматическое заполнение матриц",
                PathToSmallPic = new Uri("Images/16X16/matrix.png", UriKind.Relative),
                PathToLargePic = new Uri("Images/32X32/matrix.png", UriKind.Relative),
                WorkspaceType = typeof(vmMatrixAutoFillFunctionList)
            });
            FunctionManager.Register(new VisualFunction(() => new vmFilterFunctionList())
            {
                SystemName = "FilterFunctions",
                Name = "Функции фильтрации результатов",
                PathToSmallPic = new Uri("Images/16X16/matrix.png", UriKind.Relative),
                PathToLargePic = new Uri("Images/32X32/matrix.png", UriKind.Relative),
                WorkspaceType = typeof(vmFilterFunctionList)
            });
            FunctionManager.Register(new VisualFunction(()=> new vmEnumerableValueList())
            {
                SystemName = "EnumerableValues",
                Name = "Значения тестов",
                PathToSmallPic = new Uri("Images/16X16/notepad.png", UriKind.Relative),
                PathToLargePic = new Uri("Images/32X32/notepad.png", UriKind.Relative),
                WorkspaceType = typeof(vmEnumerableValueList)
            });
            FunctionManager.Register(new VisualFunction(() => new vmBiomaterialList())
            {
                SystemName = "Biomaterials",
                Name = "Биоматериалы",
                PathToSmallPic = new Uri("Images/16X16/biomaterials.png", UriKind.Relative),
                PathToLargePic = new Uri("Images/32X32/biomaterials.png", UriKind.Relative),
                WorkspaceType = typeof(vmBiomaterialList)
            });
            FunctionManager.Register(new VisualFunction(() => new vmEnumerableValueGroupList())
            {
                SystemName = "EnumerableValueGroups",
                Name = "Группы значений тестов",
                PathToSmallPic = new Uri("Images/16X16/notepad.png", UriKind.Relative),
                PathToLargePic = new Uri("Images/32X32/notepad.png", UriKind.Relative),
                WorkspaceType = typeof(vmEnumerableValueGroupList)
            });

            //------------------- Подключение к базе данных -------------------
            var dbProvider = ConfigurationManager.ConnectionStrings["MethodicConstructorCS"].ProviderName;

            // The provider name comes from the app config entry, but the connection string comes
            // from user settings, not from that entry.
            var dbConnectionString = MethodicConstructor.Properties.Settings.Default.DbConnectionString;

            try
            {
                MethodicConstructorDB.Initialize(dbConnectionString, dbProvider);
            }
            catch (Exception ex)
            {
                ApplicationLogger.Log(ex);
                var lastError = ex;
                var connected = false;
                // The loop retries until Initialize succeeds. Each pass shows the dialog prefilled
                // with the last tried string and the message of the latest exception, so an edited
                // string is tried again on the next pass.
                while (!connected)
                {
                    try
                    {
                        // The message shows the text of the latest failure.
                        dbConnectionString = DbConnectionSettingsControl.ShowDialog(
                            "Ошибка подключения к базе данных",
                            string.Format(
                                "Произошла ошибка при подключении к базе данных (\"{0}\"). Задайте другие настройки подключения.",
                                lastError.Message), dbConnectionString);
                        // An empty or null result, as from cancelling the dialog, ends the app
                        // before any login window is built.
                        if (string.IsNullOrEmpty(dbConnectionString))
                        {
                            Shutdown();
                            return;
                        }

                        MethodicConstructorDB.Initialize(dbConnectionString, dbProvider);
                        connected = true;
                        // The string is saved only after Initialize succeeds, so a failing string
                        // is never persisted.
                        MethodicConstructor.Properties.Settings.Default.DbConnectionString = dbConnectionString;
                        MethodicConstructor.Properties.Settings.Default.Save();
                    }
                    catch (Exception exc)
                    {
                        ApplicationLogger.Log(exc);
                        lastError = exc;
                        connected = false;
                    }
                }
            }

            //------------------ Login dialogue ---------------
            var loginWindow = new Window();
            var loginView = new viewLogin();
            var loginViewModel = new vmLogin(loginView, E_UserSystem.Constructor, MethodicConstructor.Properties.Settings.Default.LastUsedLogin);
            loginWindow.Title = loginViewModel.DisplayName;
            loginWindow.SizeToContent = SizeToContent.WidthAndHeight;
            loginViewModel.LoginSucceed += loginViewModel_LoginSucceed;
            loginWindow.Content = loginView;
            
            // The handler is declared as null first so the lambda can refer to itself and
            // unsubscribe after the first close request.
            EventHandler handler = null;
            handler = (sender, e1) =>
                {
                    loginViewModel.RequestClose -= handler;
                    loginWindow.Close();
                };
            loginViewModel.RequestClose += handler;
            // The login window is not MainWindow, so closing it does not end the app by itself;
            // this handler shuts down when no login succeeded. LoginSucceed must fire before the
            // window closes, or the app exits here.
            loginWindow.Closed += (sender, e2) =>
                {
                    if (_loginSucceed == false)
                    {
                        Shutdown();
                    }
                };
            // Show is non-modal, so OnStartup returns here and startup resumes in
            // loginViewModel_LoginSucceed.
            loginWindow.Show();
        }

        void loginViewModel_LoginSucceed(object sender, LoginSucceedEventArgs e)
        {
            try
            {
                // Set first, so the login window's Closed handler sees success even if a later
                // step throws.
                _loginSucceed = true;
                // The finally block hides this progress dialog even if building the main view
                // model or window throws.
                ProgressBarDialog.Show();

                currentUser = e.LoginUser;
                // Saving the login here lets the next start prefill it through LastUsedLogin. The
                // same Save also writes any in-memory defaults such as the log path.
                MethodicConstructor.Properties.Settings.Default.LastUsedLogin = currentUser.Login;
                MethodicConstructor.Properties.Settings.Default.Save();
                // The menu passed to vmMain is built from currentUser.Rights, so it depends on who
                // logged in.
                MainViewModel = new vmMain(MCUserMenu.createDefaultMenuForUserRights(currentUser.Rights),
                                                   "Разработка методик");
                // A binding keeps the window title in step with the view model's DisplayName
                // instead of copying it once.
                MainWindow.SetBinding(Window.TitleProperty,new Binding("DisplayName") {Source = MainViewModel});
                MainWindow.Content = MainViewModel.Content;

                EventHandler handler = null;
                // On the view model's close request, the handler detaches itself, closes the main
                // window and shuts down the application.
                handler = (s, e1) =>
                    {
                        MainViewModel.RequestClose -= handler;
                        MainWindow.Close();
                        Shutdown();
                    };
                MainViewModel.RequestClose += handler;

                MainWindow.Show();
            }
            finally
            {
                ProgressBarDialog.Hide();
            }
        }

        /// <summary>
        /// Each logging member forwards to the static ApplicationLogger initialized in the static
        /// constructor, so every member writes to the same appLogs.txt file.
        /// </summary>
        public void Log(string contents)
        {
            ApplicationLogger.Log(contents);
        }

        public void Log(Exception contents)
        {
            ApplicationLogger.Log(contents);
        }

        public void Log(Exception contents, LogLevel level)
        {
            ApplicationLogger.Log(contents);
        }

        public void Warning(string contents)
        {
            ApplicationLogger.Warning(contents);
        }

        public void Error(string contents)
        {
            ApplicationLogger.Error(contents);
        }

        public void Information(string contents)
        {
            ApplicationLogger.Information(contents);
        }

        public void Debug(string contents)
        {
            ApplicationLogger.Debug(contents);
        }
    }
}
