/*
 * Hosts the embedded browser and the list of downloaded series shown under it. The constructor
 * applies CEF settings, loads the shared text resources and then wires the handlers, sharing
 * ListOfDownload with DownloadHandler, whose callbacks run off the WPF thread. Clicks on a
 * finished row's unarchive icon are counted against the system double-click time: a single click
 * imports with the wizard, a double click imports without it. The delete icon removes a row and
 * its downloaded file, and Alt+F4 becomes a close request written to a file.
 */
using CefSharp;
using EcpDownloader.Controllers;
using EcpDownloader.Handlers;
using EwCsUtility;
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Configuration;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace EcpDownloader.Views
{
    public partial class MainWindow : Window
    {
        private ObservableCollection<DownloadSerieItem> ListOfDownload { get; set; }
        private readonly object semaphoreForListOfDownload = new object();
        private readonly DispatcherTimer _timer = new DispatcherTimer();
        private DownloadSerieItem CurrentDownloadSerieItem;
        private int LeftClickCounter;

        public MainWindow()
        {
            ListOfDownload = new ObservableCollection<DownloadSerieItem>();
            // The lock object lets WPF bindings read the collection safely while DownloadHandler
            // changes it from CEF's thread.
            BindingOperations.EnableCollectionSynchronization(ListOfDownload, semaphoreForListOfDownload);
            // Must run before InitializeComponent so the custom settings are in place before the
            // XAML browser control is created.
            InitializeCEFBrowser();
            InitializeComponent();
            // Loads the resources only once, and later calls do nothing; until it runs, download
            // status strings come back empty.
            SweManipulator.LoadCommonTextResources();
            ListViewDownload.ItemsSource = ListOfDownload;
            browser.MenuHandler = new ContextMenuHandler();
            // Taken from the --address= argument; it is an empty string when that argument is
            // absent.
            browser.Address = SweManipulator.GetEcpAddress();
            ManageEmbeddedMode();
            browser.DownloadHandler = new DownloadHandler(ListOfDownload);
            browser.LifeSpanHandler = new BrowserLifeSpanHandler();
            browser.RequestHandler = new RequestHandler();

            // Setup Button Double Click Timer
            var interval = Convert.ToDouble(System.Windows.Forms.SystemInformation.DoubleClickTime) / 1000;
            // DoubleClickTime is in milliseconds, so a 500 ms setting gives a 0.5 second interval.
            _timer.Interval = TimeSpan.FromSeconds(interval);
            _timer.Tick += Timer_Tick;

            ShowHideDevToolsPanel();

            ListOfDownload.CollectionChanged += ListOfDownload_CollectionChanged;
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // WPF reports F4 pressed with Alt as a SystemKey, so Alt is checked through the Forms
            // modifier state.
            if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Alt) == System.Windows.Forms.Keys.Alt)
            {
                if (e.SystemKey == Key.F4)
                {
                    SweManipulator.RequestToCloseApp();
                    // Marking the key handled stops the default close; the close is requested
                    // through the request file instead.
                    e.Handled = true;
                }
            }
        }

        private void ListOfDownload_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Manage Visibility Of List View Download
            var tempVisibility = Visibility.Collapsed;
            if (ListOfDownload.Count > 0)
            {
                tempVisibility = Visibility.Visible;
            }

            // Dispatcher.Invoke is needed because the change may come from CEF's thread; nothing
            // is done when the visibility already matches.
            if (Dispatcher.Invoke(() => tempVisibility == ListViewDownload.Visibility))
            {
                return;
            }

            if (tempVisibility.Equals(Visibility.Visible))
            {
                Dispatcher.Invoke(() => ListViewDownload.Visibility = Visibility.Visible);
            }
            else
            {
                Dispatcher.Invoke(() => ListViewDownload.Visibility = Visibility.Collapsed);
            }
        }

        private void ManageEmbeddedMode()
        {
            // Contains on the argument array needs an argument exactly equal to the configured
            // option name.
            if (Environment.GetCommandLineArgs().Contains(ConfigurationManager.AppSettings.Get("EmbeddedModeCmdLineOptionName")))
            {
                WindowStyle = WindowStyle.None;
                ResizeMode = ResizeMode.NoResize;
            }
        }

        private void InitializeCEFBrowser()
        {
            // The cache lives beside the temp folder, and the accept-language list comes from
            // --codeLanguage, falling back to "en-us".
            var settings = new CefSharp.Wpf.CefSettings
            {
                CachePath = SweManipulator.GetCachePath(),
                PersistSessionCookies = true,
                AcceptLanguageList = SweManipulator.GetLanguageCode()
            };
            Cef.Initialize(settings);
        }

        private void ShowHideDevToolsPanel()
        {
            // Fires both when the browser finishes initializing (true) and when it is torn down
            // (false).
            browser.IsBrowserInitializedChanged += (sender, args) =>
            {
                if (browser.IsDisposed)
                {
                    return;
                }

                if (args.NewValue.Equals(true))
                {
                    // A registry value of "true" in any case, or the EnableCEFConsole user
                    // setting, opens the dev tools; a missing value is handled by ?.
                    string value = EwUtilsRegistry.getValue(Registry.CurrentUser, "SOFTWARE\\Tellenix Systemes\\Electrical Schematic Design", "enableECPCefDebugConsole");
                    if (value?.ToLower() == "true" || Properties.Settings.Default.EnableCEFConsole)
                    {
                        browser.ShowDevTools();
                    }
                }
                else
                {
                    browser.CloseDevTools();
                }
            };
        }

        private void DeleteOneRow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Rows are identified by the Id stored in the clicked icon's Tag.
            var item = ListOfDownload.Where(d => d.Id == ((Image)sender).Tag.ToString()).FirstOrDefault();

            if (item == null)
            {
                return;
            }

            // Mag Action on ECP is Running
            if (item.Name.Length == 0)
            {
                ListOfDownload.Remove(item);
                return;
            }

            // Build file path to delete
            string filePath = System.IO.Path.Combine(SweManipulator.GetECPTewzipDownloadFolderPath(), item.Name);
            if (System.IO.File.Exists(filePath))
            {
                // The file is removed only if it exists, and the row is removed either way.
                System.IO.File.Delete(filePath);
            }

            ListOfDownload.Remove(item);
        }

        /// <summary>
        /// Runs once the double-click interval passes after a first click with no second click
        /// arriving.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            // Stop Timer
            _timer.Stop();

            // Check value
            if (CurrentDownloadSerieItem == null)
            {
                return;
            }

            // Manage Double Click
            if (LeftClickCounter != 1)
            {
                // Any count other than one, such as leftover clicks, just resets the counter.
                LeftClickCounter = 0;
                return;
            }

            var fileName = CurrentDownloadSerieItem.Name;
            LeftClickCounter = 0;
            // The import runs on a worker thread; fileName was copied beforehand so a later click
            // changing CurrentDownloadSerieItem cannot affect it.
            System.Threading.Tasks.Task.Run(() =>
            {
                var sweManipulator = new SweManipulator();
                sweManipulator.ImportSeriesFromTewzip(fileName, true);
            });
        }

        private void UnArchiveOneRow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Replaced on every click; Timer_Tick reads whichever row was clicked last.
            CurrentDownloadSerieItem = ListOfDownload.Where(d => d.Id == ((Image)sender).Tag.ToString()).FirstOrDefault();
            if (CurrentDownloadSerieItem == null)
            {
                return;
            }

            // Clicks on downloads still in progress are ignored.
            if (!CurrentDownloadSerieItem.ProcessFinished)
            {
                return;
            }

            // Manage Double Click
            ++LeftClickCounter;
            // Extra clicks beyond two are ignored until the counter is reset.
            if (LeftClickCounter > 2)
            {
                return;
            }

            if (LeftClickCounter == 2)
            {
                // Stopping the timer keeps Timer_Tick from also starting a wizard import for the
                // same double click.
                _timer.Stop();
                var fileName = CurrentDownloadSerieItem.Name;
                LeftClickCounter = 0;
                System.Threading.Tasks.Task.Run(() =>
                {
                    var sweManipulator = new SweManipulator();
                    sweManipulator.ImportSeriesFromTewzip(fileName, false);
                });
            }
            else
            {
                // The first click only starts the timer, and Timer_Tick then decides whether it
                // was a single click.
                _timer.Start();
            }
        }
    }
}
