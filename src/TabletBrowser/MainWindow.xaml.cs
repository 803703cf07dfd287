/*
 * Hosts a touch-oriented web browser window around a Windows Forms browser control, with a
 * slide-out address bar, a favorites list built from .url files and a navigation bar that docks
 * right or bottom. The constructor runs a license call, creates or reads the settings and search
 * INI files, and loads search providers and favorites. It then applies scroll bar, keyboard, home
 * page, window style and dock layout, and finally fills the tooltips. Button clicks, routed
 * commands and hotkeys all funnel into shared methods such as DoNavigate, ShowSettings,
 * AddFavorite and the zoom pair, which also keep the isAddressBarActive and isFavoritesActive
 * flags in step with the panels shown. Browser COM events send popups into a fresh MainWindow and
 * close this window on the control's quit event.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using SHDocVw;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Controls.Primitives;
using System.Security.Policy;
using com.softwarekey.ClientLib.InstantPLUS;
using Timer = System.Windows.Forms.Timer;

namespace TabletBrowser
{
    public partial class MainWindow : Window
    {
        #region Messages Sent/Received
        private IServiceProvider serviceProvider;
        private IWebBrowser2 myWebBrowser2;
        /// <summary>
        /// These flags mirror which overlay is shown. The show/hide methods flip them together with
        /// the matching grid visibility and storyboards, and opening either the address bar or the
        /// favorites closes the other.
        /// </summary>
        private bool isAddressBarActive;
        private bool isToolboxActive;
        private bool isFavoritesActive;
        /// <summary>
        /// Created in Window_Loaded for txtAddressBar and indexed by that box in the focus
        /// handlers, so it stays null until the window has loaded.
        /// </summary>
        protected InkInput.InkInputPanel inkPanel;
        /// <summary>
        /// Both are assigned before any read in the constructor, because the later steps read the
        /// language, scroll bar, keyboard and layout keys from settings.
        /// </summary>
        public IniFile settings;
        public IniFile search;
        /// <summary>
        /// Filled from settings in the constructor. ShowSettings compares mywindowstyle and
        /// mylayoutsetting with copies taken before the config dialog, so these public fields carry
        /// the dialog's choices back to this window.
        /// </summary>
        public string myhomepage;
        public string mywindowstyle;
        public bool IsScrollBarsEnabled;
        public string mysearchname;
        public string mysearchurl;
        public int mylayoutsetting;
        public bool autokeyboard;
        /// <summary>
        /// Scratch state for the constructor's scan of search.ini.
        /// </summary>
        TextReader iniFile = null;
        string strLine = null;
        string currentRoot = null;
        /// <summary>
        /// Message id that AutoKeyboard sends with SendMessage to the main window of the process it
        /// finds by name.
        /// </summary>
        const int KB_OPEN_REQ = 0x9000;
        bool PopupLoaded;
        /// <summary>
        /// SendMessage blocks until the target window's procedure returns. AutoKeyboard passes zero
        /// for both wParam and lParam.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);

        #endregion

        /// <summary>
        /// Initialized from the static field declared below. Static initializers run before any
        /// instance exists, so this does not stay empty. Both GUIDs are passed by ref to
        /// QueryService in wbEvents2_NewWindow2.
        /// </summary>
        private Guid serviceGuid = SID_SWebBrowserApp;
        Guid iid = typeof(IWebBrowser2).GUID;
        private static readonly Guid SID_SWebBrowserApp = new Guid("0002DF05-0000-0000-C000-000000000046");
        /// <summary>
        /// The user's Favorites folder. It is scanned recursively for .url files at startup, and
        /// AddFavorite writes new shortcuts directly into it, not into subfolders.
        /// </summary>
        string myfavspath = Environment.GetFolderPath(Environment.SpecialFolder.Favorites);
        /// <summary>
        /// These brushes are filled in the constructor. webBrowser_Navigated assigns them to the
        /// back and forward arrows to show whether history allows the move.
        /// </summary>
        SolidColorBrush colorDarkGray = new SolidColorBrush();
        SolidColorBrush colorLightGray = new SolidColorBrush();
        SolidColorBrush colorMetroBlue = new SolidColorBrush();
        SolidColorBrush colorWhite = new SolidColorBrush();
        SolidColorBrush colorVeryDarkGray = new SolidColorBrush();
        /// <summary>
        /// Full paths of the .url files found at startup. The list is read once to build the
        /// favorite buttons, and AddFavorite does not extend it.
        /// </summary>
        public List<string> myfavslist = new List<string>();
        /// <summary>
        /// One entry per section of search.ini, in file order, with the default entry flagged.
        /// mysearchname and mysearchurl copy the default entry.
        /// </summary>
        public List<SearchProvider> mysearchproviders = new List<SearchProvider>();
        /// <summary>
        /// The pattern is unanchored, so IsMatch succeeds if any part of the text looks like
        /// name.tld with a two- or three-letter ending and an optional path. For example,
        /// "example.com/news" matches. "weather today" has no dot and does not match. "see
        /// example.com now" matches because of its middle word.
        /// </summary>
        Regex myaddressregex = new Regex(@"[a-zA-Z0-9\-\.]+\.[a-zA-Z]{2,3}(/\S*)?");
        /// <summary>
        /// Loaded once per window from Resources.xaml. The dock methods and the favorites code look
        /// styles up in it by key and cast them to Style.
        /// </summary>
        ResourceDictionary res = (ResourceDictionary)Application.LoadComponent(new System.Uri("Resources.xaml", UriKind.Relative));
        /// <summary>
        /// Characters that are replaced by spaces in favorite file names. The union may hold
        /// duplicates, which only repeats a Replace call.
        /// </summary>
        IEnumerable<char> invalidChars = Path.GetInvalidFileNameChars().Concat(Path.GetInvalidPathChars());
        /// <summary>
        /// Percent zoom passed to webBrowser.Zoom. It starts at 100, and DoZoomIn and DoZoomOut
        /// keep it between 10 and 400 in steps of 10.
        /// </summary>
        int zoomLevel = 100;
        public Localization languages = new Localization();

        #region AddressBar Commands
        /// <summary>
        /// The commands are static and shared by all windows. The constructor attaches their key
        /// gestures.
        /// </summary>
        public static readonly RoutedCommand MyAddressBarCommand = new RoutedCommand();
        public static readonly RoutedCommand MyAddressBarNavigateCommand = new RoutedCommand();
        #endregion

        #region Browser Commands
        public static readonly RoutedCommand MyBrowserDoPrintCommand = new RoutedCommand();
        public static readonly RoutedCommand MyBrowserAddFavoriteCommand = new RoutedCommand();
        public static readonly RoutedCommand MyBrowserDoSettingsCommand = new RoutedCommand();
        public static readonly RoutedCommand MyBrowserDoZoomInCommand = new RoutedCommand();
        public static readonly RoutedCommand MyBrowserDoZoomOutCommand = new RoutedCommand();
        public static readonly RoutedCommand MyBrowserDoFavoritesCommand = new RoutedCommand();
        #endregion
        
        #region Directories
        /// <summary>
        /// Settings live in a fixed subfolder of the roaming application-data folder. These statics
        /// are computed once per process, before the first window is built.
        /// </summary>
        static string myappdata = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        static string mydirpath = Path.Combine(myappdata, @"Garralor\TabletBrowser\");
        static string mysettingspath = Path.Combine(mydirpath, "settings.ini");
        static string mysearchpath = Path.Combine(mydirpath, "search.ini");
        #endregion

        #region Path Strings
        /// <summary>
        /// Fixed keyboard program paths. OpenKeyboard and the address bar focus handler try the
        /// first path, fall back to the second, and do nothing if neither file exists.
        /// </summary>
        static string oskpath = @"C:\Windows\System32\osk.exe";
        static string tabtippath = @"C:\Program Files\Common Files\Microsoft Shared\Ink\tabtip.exe";
        #endregion
        #region ConstructorAndCode
        /// <summary>
        /// Builds all state in a fixed order: license check, settings files, language, search
        /// providers, favorites list, colors, hotkeys, then InitializeComponent. Only after that
        /// call do the named controls exist, so the launch settings, layout and favorite buttons
        /// are applied to them last.
        /// </summary>
        public MainWindow()
        {
            #region Key Validation
            // Locates TabletBrowser.xml beside the running assembly by cutting the assembly path
            // at its last backslash. That file path is handed to the license call.
            string myexedir = System.Reflection.Assembly.GetExecutingAssembly().Location;
            myexedir = myexedir.Substring(0, myexedir.LastIndexOf("\\"));
            string mycaller = myexedir + "\\TabletBrowser.xml";

            int retval = 0;
            // Construction continues only when the call returns exactly the value tested below.
            // Any other result requests shutdown and returns before any settings file, control or
            // field is set up.
            retval = Ip2Lib32Managed.CallInstantPLUS(0, "YOUR_INSTANTPLUS_KEY", mycaller);

            if (33203 != retval)
            {
                Application.Current.Shutdown();
                return;
            }
            #endregion
            #region Check for Directories and Settings Files
            // CreateDirectory also creates any missing parent folders.
            if (!Directory.Exists(mydirpath))
            {
                Directory.CreateDirectory(mydirpath);
            }

            if (File.Exists(mysettingspath))
            {
                settings = new IniFile(mysettingspath);
            }
            else
            {
                // CreateNew throws if the file already exists, which the Exists check above rules
                // out. The stream is closed at once so IniFile can write the defaults into the
                // empty file.
                FileStream fs = new FileStream(mysettingspath, FileMode.CreateNew);
                fs.Close();
                settings = new IniFile(mysettingspath);

                // First-run defaults: scroll bars off, automatic layout 0, English, keyboard
                // auto-open on, maximized window.
                settings.IniWriteValue("General", "HomePage", "http://www.msn.com");
                settings.IniWriteValue("General", "WindowStyle", "Maximized");
                settings.IniWriteValue("General", "ScrollBars", "0");
                settings.IniWriteValue("General", "Layout", "0");
                settings.IniWriteValue("General", "Language", "en");
                settings.IniWriteValue("General", "AutoKeyboard", "1");
            }

            if (File.Exists(mysearchpath))
            {
                search = new IniFile(mysearchpath);
            }
            else
            {
                FileStream fs = new FileStream(mysearchpath, FileMode.CreateNew);
                fs.Close();
                search = new IniFile(mysearchpath);

                // Each provider is an INI section holding a query-prefix URL and a Default flag.
                // Only one section is written with Default=1, so a fresh install searches with
                // that provider.
                search.IniWriteValue("Ask", "URL", "http://www.ask.com/web?q=");
                search.IniWriteValue("Ask", "Default", "0");
                search.IniWriteValue("Bing", "URL", "http://www.bing.com/search?q=");
                search.IniWriteValue("Bing", "Default", "1");
                search.IniWriteValue("Google", "URL", "http://www.google.com/search?q=");
                search.IniWriteValue("Google", "Default", "0");
                search.IniWriteValue("Yahoo!", "URL", "http://search.yahoo.com/search?q=");
                search.IniWriteValue("Yahoo!", "Default", "0");
            }
            #endregion

            #region Process Language Files
            // This must run after settings exists, because the active language code is read from
            // it.
            languages.GetLanguages();
            languages.PopulateLanguageData();
            languages.UpdateLanguage(settings.IniReadValue("General", "Language"));
            #endregion

            #region Load Custom Search URLs
            // search.ini is scanned as plain text only to find section names. Each value is then
            // read through IniFile by section, so key lines and blank lines are skipped here.
            iniFile = new StreamReader(mysearchpath);
            strLine = iniFile.ReadLine();

            while (strLine != null)
            {
                strLine = strLine.Trim();

                // A trimmed line such as "[Name]" gives currentRoot the value "Name", by dropping
                // the first and last characters.
                if (strLine != "" && strLine.StartsWith("[") && strLine.EndsWith("]"))
                {
                    currentRoot = strLine.Substring(1, strLine.Length - 2);

                    // When several sections say Default=1, each one overwrites mysearchname and
                    // mysearchurl, so the last such section in the file wins. When none does,
                    // mysearchurl stays null, and a search navigates to the typed text alone,
                    // because null concatenates as an empty string.
                    if (search.IniReadValue(currentRoot, "Default") == "1")
                    {
                        SearchProvider mysearch = new SearchProvider();
                        mysearch.Name = currentRoot;
                        mysearch.URL = search.IniReadValue(currentRoot, "URL");
                        mysearch.IsDefault = true;
                        mysearchproviders.Add(mysearch);
                        mysearchname = mysearch.Name;
                        mysearchurl = mysearch.URL;
                    }
                    else
                    {
                        SearchProvider mysearch = new SearchProvider();
                        mysearch.Name = currentRoot;
                        mysearch.URL = search.IniReadValue(currentRoot, "URL");
                        mysearch.IsDefault = false;
                        mysearchproviders.Add(mysearch);
                    }
                }
                strLine = iniFile.ReadLine();
            }
            
            iniFile.Close();
            #endregion

            #region Load Favorites to Toolbox
            // The search is recursive, so shortcuts in Favorites subfolders are included and
            // flattened into one list.
            string[] files = Directory.GetFiles(myfavspath, "*.url", SearchOption.AllDirectories);
            foreach (string file in files)
            {
                myfavslist.Add(file);
            }
            #endregion

            #region ColorSetup
            colorDarkGray.Color = Color.FromRgb(87, 87, 87);
            colorLightGray.Color = Color.FromRgb(150, 150, 150);
            colorMetroBlue.Color = Color.FromRgb(27, 161, 226);
            colorWhite.Color = Color.FromRgb(255, 255, 255);
            colorVeryDarkGray.Color = Color.FromRgb(63, 63, 63);
            #endregion

            #region Hotkey Binding
            // Ctrl+Enter belongs to MyAddressBarNavigateCommand, which is why
            // NavigateToURLKeyboard ignores Return when Control is the only modifier. Each zoom
            // command gets two gestures so both the main keyboard and the numeric keypad plus and
            // minus keys work.
            MyAddressBarCommand.InputGestures.Add(new KeyGesture(Key.D, ModifierKeys.Alt));
            MyAddressBarNavigateCommand.InputGestures.Add(new KeyGesture(Key.Return, ModifierKeys.Control));
            MyBrowserDoPrintCommand.InputGestures.Add(new KeyGesture(Key.P, ModifierKeys.Control));
            MyBrowserAddFavoriteCommand.InputGestures.Add(new KeyGesture(Key.D, ModifierKeys.Control));
            MyBrowserDoSettingsCommand.InputGestures.Add(new KeyGesture(Key.S, ModifierKeys.Control));
            MyBrowserDoZoomInCommand.InputGestures.Add(new KeyGesture(Key.OemPlus, ModifierKeys.Control));
            MyBrowserDoZoomInCommand.InputGestures.Add(new KeyGesture(Key.Add, ModifierKeys.Control));
            MyBrowserDoZoomOutCommand.InputGestures.Add(new KeyGesture(Key.OemMinus, ModifierKeys.Control));
            MyBrowserDoZoomOutCommand.InputGestures.Add(new KeyGesture(Key.Subtract, ModifierKeys.Control));
            MyBrowserDoFavoritesCommand.InputGestures.Add(new KeyGesture(Key.C, ModifierKeys.Alt));
            #endregion

            // This call creates the named controls such as webBrowser and the buttons. Every step
            // below touches them, so it must stay ahead of them.
            InitializeComponent();
            
            #region LaunchInfo
            // Launch arguments stored by App. Only the first one is considered.
            string[] args = App.mArgs;

            // A missing key is written back as "0", so an existing file without it gets scroll
            // bars off. Only the exact text "1" enables them.
            if (string.IsNullOrEmpty(settings.IniReadValue("General", "ScrollBars")))
            {
                settings.IniWriteValue("General", "ScrollBars", "0");
            }
            if (settings.IniReadValue("General", "ScrollBars") == "1")
            {
                IsScrollBarsEnabled = true;
                webBrowser.ScrollBarsEnabled = true;
            }
            else
            {
                IsScrollBarsEnabled = false;
                webBrowser.ScrollBarsEnabled = false;
            }

            // Unlike the first-run default of "1", a key missing from an existing file is filled
            // with "0", which turns auto keyboard off.
            if (string.IsNullOrEmpty(settings.IniReadValue("General", "AutoKeyboard")))
            {
                settings.IniWriteValue("General", "AutoKeyboard", "0");
            }
            if (settings.IniReadValue("General", "AutoKeyboard") == "1")
            {
                autokeyboard = true;
            }
            else
            {
                autokeyboard = false;
            }

            // An empty home page is repaired in the file and then re-read, so myhomepage holds
            // whatever IniFile returns for the written value.
            myhomepage = settings.IniReadValue("General", "HomePage");
            if (string.IsNullOrEmpty(myhomepage))
            {
                settings.IniWriteValue("General", "HomePage", "http://www.msn.com");
                myhomepage = settings.IniReadValue("General", "HomePage");
            }
            // The first argument is opened only when the address pattern finds a match in it.
            // Otherwise, or when there are no arguments, the home page loads.
            if (args != null)
            {
                if (args.Length > 0)
                {
                    if (myaddressregex.IsMatch(args[0]))
                    {
                        // An argument such as "example.com" that passes the pattern but has no
                        // scheme is opened as http.
                        webBrowser.Url = ToAbsoluteUri(args[0]);
                    }
                    else
                    {
                        webBrowser.Url = ToAbsoluteUri(myhomepage);
                    }
                }
                else
                {
                    webBrowser.Url = ToAbsoluteUri(myhomepage);
                }
            }
            else
            {
                webBrowser.Url = ToAbsoluteUri(myhomepage);
            }

            mywindowstyle = settings.IniReadValue("General", "WindowStyle");
            if (string.IsNullOrEmpty(mywindowstyle))
            {
                settings.IniWriteValue("General", "WindowStyle", "Maximized");
                mywindowstyle = settings.IniReadValue("General", "WindowStyle");
            }
            // Only the exact string "Windowed" gives a bordered, resizable window, and then the
            // app's own close and minimize buttons are collapsed in favor of the title bar. Any
            // other value means borderless full screen.
            if (mywindowstyle == "Windowed")
            {
                WindowState = WindowState.Normal;
                WindowStyle = WindowStyle.SingleBorderWindow;
                ResizeMode = ResizeMode.CanResize;
                btnCloseApplication.Visibility = Visibility.Collapsed;
                btnMinimizeApplication.Visibility = Visibility.Collapsed;
            }
            else
            {
                WindowState = WindowState.Maximized;
                WindowStyle = WindowStyle.None;
                ResizeMode = ResizeMode.NoResize;
            }

            try
            {
                // Layout 1 pins the bar right, 2 pins it bottom, and any other number follows the
                // screen shape. For the fixed layouts the display-change handler is removed, so a
                // later rotation cannot restyle the bar. Text that is not a number throws
                // FormatException and is reset to 0 in the file.
                mylayoutsetting = Convert.ToInt32(settings.IniReadValue("General", "Layout"));
                if (mylayoutsetting == 1)
                {
                    // Removing a delegate built on the same method and target matches an existing
                    // subscription. When nothing is subscribed, the removal does nothing.
                    SystemEvents.DisplaySettingsChanged -= new EventHandler(SystemEvents_DisplaySettingsChanged);
                    DockRight();
                }
                else if (mylayoutsetting == 2)
                {
                    SystemEvents.DisplaySettingsChanged -= new EventHandler(SystemEvents_DisplaySettingsChanged);
                    DockBottom();
                }
                else
                {
                    SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
                    SetDock();
                }
            }
            catch (FormatException)
            {
                settings.IniWriteValue("General", "Layout", "0");
                mylayoutsetting = 0;
                SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
                SetDock();
            }
            #endregion

            #region PopulateFavorites
            
            // Each .url file is read as INI. The URL comes from [InternetShortcut] and the label
            // from the file name, so "News.url" shows as "News". Using a TextBlock as content
            // allows ellipsis trimming within the fixed 265 width.
            foreach (string file in myfavslist)
            {
                IniFile fav = new IniFile(file);
                string currentfavurl = fav.IniReadValue("InternetShortcut", "URL");
                string currentfavname = Path.GetFileNameWithoutExtension(file);
                FavButton mybtn = new FavButton();
                TextBlock favtext = new TextBlock();
                favtext.TextTrimming = TextTrimming.CharacterEllipsis;
                favtext.Text = currentfavname;
                mybtn.Content = favtext;
                mybtn.favurl = currentfavurl;
                mybtn.Foreground = colorWhite;
                mybtn.Height = 50;
                mybtn.Width = 265;
                mybtn.FontSize = 16;
                mybtn.Click += new RoutedEventHandler(myfavbtn_Click);
                Style favButton = (Style)res["favoritesButton"];
                mybtn.Style = favButton;
                lstFavorites.Items.Add(mybtn);
            }
            // Runs once every control exists. ShowSettings calls it again after a language change.
            UpdateText();


            #endregion
        }
        #endregion
        #region Events and Methods

        /// <summary>
        /// Subscribed only for the automatic layout. It re-evaluates the orientation whenever
        /// display settings change, such as after a rotation.
        /// </summary>
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            SetDock();
        }

        /// <summary>
        /// SystemEvents keeps its handlers in a static list, so a closed window leaves it here;
        /// otherwise it would stay alive and go on restyling.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            SystemEvents.DisplaySettingsChanged -= new EventHandler(SystemEvents_DisplaySettingsChanged);
            base.OnClosed(e);
        }

        /// <summary>
        /// Compares the virtual screen, which spans all monitors. Taller than wide gives the bottom
        /// bar, and anything else, including a square, gives the right bar. For example, 768 wide
        /// by 1366 high docks bottom, and 1366 by 768 docks right.
        /// </summary>
        private void SetDock()
        {
            if (SystemParameters.VirtualScreenHeight > SystemParameters.VirtualScreenWidth)
            {
                DockBottom();
            }
            else
            {
                DockRight();
            }
        }
        #region Handle Dock Changes
        /// <summary>
        /// Applies the style keys for one layout to both panels and to every nav button. A button
        /// added to the bar needs a line in both DockRight and DockBottom, or it keeps the previous
        /// layout's style after a switch.
        /// </summary>
        private void DockRight()
        {
            Style dpDockRight = (Style)res["dpDockRight"];
            dpNavigationBar.Style = dpDockRight;
            dpToolbox.Style = dpDockRight;

            Style navButtonDockRightTop = (Style)res["navButtonDockRightTop"];
            btnShowHideAddress.Style = navButtonDockRightTop;
            Style navGridDockRightTop = (Style)res["navGridDockRightTop"];
            grdLoadingAnim.Style = navGridDockRightTop;

            Style navButtonDockRightBottom = (Style)res["navButtonDockRightBottom"];
            btnGoBack.Style = navButtonDockRightBottom;
            btnGoForward.Style = navButtonDockRightBottom;
            btnHome.Style = navButtonDockRightBottom;
            btnKeyboard.Style = navButtonDockRightBottom;
            btnSettings.Style = navButtonDockRightBottom;
            btnShowHideFavorites.Style = navButtonDockRightBottom;
            btnShowHideFavoritesCollapse.Style = navButtonDockRightBottom;
            btnStop.Style = navButtonDockRightBottom;
            btnRefresh.Style = navButtonDockRightBottom;
            btnToolbox.Style = navButtonDockRightBottom;
            btnToolboxCollapse.Style = navButtonDockRightBottom;
            btnZoomIn.Style = navButtonDockRightBottom;
            btnZoomOut.Style = navButtonDockRightBottom;
            btnPrint.Style = navButtonDockRightBottom;
            btnMinimizeApplication.Style = navButtonDockRightBottom;
            btnCloseApplication.Style = navButtonDockRightBottom;
            btnPanLeft.Style = navButtonDockRightBottom;
            btnPanRight.Style = navButtonDockRightBottom;
            btnScrollUp.Style = navButtonDockRightBottom;
            btnScrollDown.Style = navButtonDockRightBottom;
        }
        private void DockBottom()
        {
            Style dpDockBottom = (Style)res["dpDockBottom"];
            dpNavigationBar.Style = dpDockBottom;
            dpToolbox.Style = dpDockBottom;

            Style navButtonDockBottomLeft = (Style)res["navButtonDockBottomLeft"];
            btnShowHideAddress.Style = navButtonDockBottomLeft;
            Style navGridDockBottomLeft = (Style)res["navGridDockBottomLeft"];
            grdLoadingAnim.Style = navGridDockBottomLeft;

            Style navButtonDockBottomRight = (Style)res["navButtonDockBottomRight"];
            btnGoBack.Style = navButtonDockBottomRight;
            btnGoForward.Style = navButtonDockBottomRight;
            btnHome.Style = navButtonDockBottomRight;
            btnKeyboard.Style = navButtonDockBottomRight;
            btnSettings.Style = navButtonDockBottomRight;
            btnShowHideFavorites.Style = navButtonDockBottomRight;
            btnShowHideFavoritesCollapse.Style = navButtonDockBottomRight;
            btnStop.Style = navButtonDockBottomRight;
            btnRefresh.Style = navButtonDockBottomRight;
            btnToolbox.Style = navButtonDockBottomRight;
            btnToolboxCollapse.Style = navButtonDockBottomRight;
            btnZoomIn.Style = navButtonDockBottomRight;
            btnZoomOut.Style = navButtonDockBottomRight;
            btnPrint.Style = navButtonDockBottomRight;
            btnMinimizeApplication.Style = navButtonDockBottomRight;
            btnCloseApplication.Style = navButtonDockBottomRight;
            btnPanLeft.Style = navButtonDockBottomRight;
            btnPanRight.Style = navButtonDockBottomRight;
            btnScrollUp.Style = navButtonDockBottomRight;
            btnScrollDown.Style = navButtonDockBottomRight;
        }
        #endregion
        #region Handle Favorites Button Clicks
        /// <summary>
        /// Navigates to the URL stored on the clicked button. It then closes any open address bar,
        /// always plays the favorites-hide storyboard, and returns focus to the page.
        /// </summary>
        private void myfavbtn_Click(object sender, RoutedEventArgs e)
        {
            FavButton mybtn = (FavButton)sender;
            webBrowser.Navigate(mybtn.favurl);
            if (isAddressBarActive)
            {
                isAddressBarActive = false;
                Storyboard HideAddress = (Storyboard)this.FindResource("ActionDo_btnHideAddress");
                this.BeginStoryboard(HideAddress);
            }
            isFavoritesActive = false;
            Storyboard HideFavs = (Storyboard)this.FindResource("ActionDo_btnHideFavorites");
            this.BeginStoryboard(HideFavs);
            webBrowser.Focus();
        }

        #endregion

        /// <summary>
        /// inkPanel needs the address box from the loaded tree. The browser's ActiveXInstance is
        /// read here for the COM event hookup once the hosted control exists.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            #region Initialize InkInput object
            inkPanel = new InkInput.InkInputPanel(txtAddressBar, false);
            #endregion
            #region Subscribe Browser COM Events
            // The browser's new-window and close requests come from its COM object, not from the
            // Windows Forms control, so they are subscribed through its connection point.
            new ComAwareEventInfo(typeof(DWebBrowserEvents2_Event), "NewWindow2").AddEventHandler(webBrowser.ActiveXInstance, new DWebBrowserEvents2_NewWindow2EventHandler(wbEvents2_NewWindow2));
            new ComAwareEventInfo(typeof(DWebBrowserEvents2_Event), "OnQuit").AddEventHandler(webBrowser.ActiveXInstance, new DWebBrowserEvents2_OnQuitEventHandler(wbEvents2_WindowClosing));
            #endregion
        }

        #region Command Events
        private void MyAddressBarCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ShowHideAddress(sender, e);
        }
        private void MyAddressBarNavigateExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            txtAddressBar.Text = txtAddressBar.Text.Insert(0, "http://www.");
            txtAddressBar.Text = txtAddressBar.Text.Insert(txtAddressBar.Text.Length, ".com");
            DoNavigate();
        }
        private void MyBrowserDoPrintExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            webBrowser.ShowPrintDialog();
        }

        private void MyBrowserAddFavoriteExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            AddFavorite();
        }
        private void MyBrowserDoSettingsExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ShowSettings();
        }
        private void MyBrowserDoZoomInExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            DoZoomIn();
        }
        private void MyBrowserDoZoomOutExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            DoZoomOut();
        }
        private void MyBrowserDoFavoritesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ShowFavorites();
        }

        #endregion
        #region Navigation to address
        private void DoNavigate()
        {
            if (myaddressregex.IsMatch(txtAddressBar.Text))
            {
                if (txtAddressBar.Text.StartsWith("http://") || txtAddressBar.Text.StartsWith("https://"))
                {
                    webBrowser.Navigate(txtAddressBar.Text);
                    isAddressBarActive = false;
                    Storyboard HideAddress = (Storyboard)this.FindResource("ActionDo_btnHideAddress");
                    this.BeginStoryboard(HideAddress);
                    grdAddressBar.Visibility = Visibility.Collapsed;
                    webBrowser.Focus();
                }
                else
                {
                    webBrowser.Navigate("http://" + txtAddressBar.Text);
                    isAddressBarActive = false;
                    Storyboard HideAddress = (Storyboard)this.FindResource("ActionDo_btnHideAddress");
                    this.BeginStoryboard(HideAddress);
                    grdAddressBar.Visibility = Visibility.Collapsed;
                    webBrowser.Focus();
                }
            }
            else
            {
                webBrowser.Navigate(mysearchurl + txtAddressBar.Text);
                isAddressBarActive = false;
                Storyboard HideAddress = (Storyboard)this.FindResource("ActionDo_btnHideAddress");
                this.BeginStoryboard(HideAddress);
                grdAddressBar.Visibility = Visibility.Collapsed;
                webBrowser.Focus();
            }
        }

        /// <summary>
        /// An address with no scheme, such as "example.com", is opened as http, as the address bar
        /// does; new Uri alone throws UriFormatException for it.
        /// </summary>
        private static Uri ToAbsoluteUri(string address)
        {
            Uri uri;
            return Uri.TryCreate(address, UriKind.Absolute, out uri) ? uri : new Uri("http://" + address);
        }
        #endregion
        #region Show Settings Method
        /// <summary>
        /// Takes copies of the window style and layout before the modal dialog, which is handed
        /// this window. After an OK result the fields are compared with the copies, so only
        /// settings that changed trigger a restyle. A false or null result skips all of the
        /// re-applying below.
        /// </summary>
        private void ShowSettings()
        {
            string orgwindow = mywindowstyle;
            int orglayout = mylayoutsetting;
            BrowserConfig myconfig = new BrowserConfig(this);
            myconfig.ShowDialog();

            if (myconfig.DialogResult != null)
            {
                if (myconfig.DialogResult.Value)
                {
                    // Uses the same three-way layout rule as the constructor. Switching to the
                    // automatic layout subscribes again to display changes.
                    if (orglayout != mylayoutsetting)
                    {
                        if (mylayoutsetting == 1)
                        {
                            SystemEvents.DisplaySettingsChanged -= new EventHandler(SystemEvents_DisplaySettingsChanged);
                            DockRight();
                        }
                        else if (mylayoutsetting == 2)
                        {
                            SystemEvents.DisplaySettingsChanged -= new EventHandler(SystemEvents_DisplaySettingsChanged);
                            DockBottom();
                        }
                        else
                        {
                            SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
                            SetDock();
                        }
                    }
                    // An empty window style after the dialog is treated as full screen. ResizeMode
                    // follows the window style, as in the constructor.
                    if (orgwindow != mywindowstyle)
                    {
                        // Unlike the constructor, the full-screen path sets the close and minimize
                        // buttons visible again, since an earlier windowed mode collapsed them.
                        if (!string.IsNullOrEmpty(mywindowstyle))
                        {
                            if (mywindowstyle == "Windowed")
                            {
                                WindowState = WindowState.Normal;
                                WindowStyle = WindowStyle.SingleBorderWindow;
                                ResizeMode = ResizeMode.CanResize;
                                btnCloseApplication.Visibility = Visibility.Collapsed;
                                btnMinimizeApplication.Visibility = Visibility.Collapsed;
                            }
                            else
                            {
                                WindowState = WindowState.Maximized;
                                WindowStyle = WindowStyle.None;
                                ResizeMode = ResizeMode.NoResize;
                                btnCloseApplication.Visibility = Visibility.Visible;
                                btnMinimizeApplication.Visibility = Visibility.Visible;
                            }
                        }
                        else
                        {
                            WindowState = WindowState.Maximized;
                            WindowStyle = WindowStyle.None;
                            ResizeMode = ResizeMode.NoResize;
                            btnCloseApplication.Visibility = Visibility.Visible;
                            btnMinimizeApplication.Visibility = Visibility.Visible;
                        }
                    }
                    // Scroll bars and language are reapplied on every OK, whether or not they
                    // changed. UpdateText refreshes the tooltips from the table that
                    // UpdateLanguage loaded.
                    if (IsScrollBarsEnabled)
                    {
                        webBrowser.ScrollBarsEnabled = true;
                    }
                    else
                    {
                        webBrowser.ScrollBarsEnabled = false;
                    }
                    languages.UpdateLanguage(settings.IniReadValue("General", "Language"));
                    UpdateText();
                    // The toast text is looked up by key in the current language table. The grid
                    // is made visible before its storyboard starts.
                    txtToastNotification.Text = languages.currentLanguage["SETTINGSSAVED"].ToString();
                    grdToast.Visibility = Visibility.Visible;
                    Storyboard ShowToast = (Storyboard)this.FindResource("ActionDo_btnShowToast");
                    this.BeginStoryboard(ShowToast);
                }
            }
        }
        #endregion
        #region Add Favorite Method
        /// <summary>
        /// Passes the page title and address to the dialog. On OK the shortcut is written under the
        /// page title with invalid characters turned into spaces; for example "A/B: News" becomes
        /// "A B  News.url". A button is then appended to the list, the favorites panel is closed
        /// and a toast confirms.
        /// </summary>
        private void AddFavorite()
        {
            AddFavorite addfavorite = new AddFavorite(this, webBrowser.Document.Title, Convert.ToString(webBrowser.Url));
            addfavorite.ShowDialog();

            if (addfavorite.DialogResult != null)
            {
                if (addfavorite.DialogResult.Value)
                {
                    string filteredname = webBrowser.Document.Title;
                    foreach (char c in invalidChars)
                    {
                        filteredname = filteredname.Replace(c, ' ');
                    }
                    // The URL is written under the same section and key that the constructor
                    // reads, so the shortcut is loaded again at the next start.
                    string myfavnewpath = myfavspath + @"\" + filteredname + ".url";
                    IniFile website = new IniFile(myfavnewpath);
                    website.IniWriteValue("InternetShortcut", "URL", Convert.ToString(webBrowser.Url));
                    FavButton mybtn = new FavButton();
                    mybtn.Content = filteredname;
                    mybtn.favurl = Convert.ToString(webBrowser.Url);
                    mybtn.Height = 50;
                    mybtn.FontSize = 16;
                    mybtn.Foreground = colorWhite;
                    mybtn.Click += new RoutedEventHandler(myfavbtn_Click);
                    Style favButton = (Style)res["favoritesButton"];
                    mybtn.Style = favButton;
                    lstFavorites.Items.Add(mybtn);
                    isFavoritesActive = false;
                    grdFavorites.Visibility = Visibility.Collapsed;
                    grdToast.Visibility = Visibility.Visible;
                    txtToastNotification.Text = languages.currentLanguage["FAVORITEADDED"].ToString();
                    Storyboard ShowToast = (Storyboard)this.FindResource("ActionDo_btnShowToast");
                    this.BeginStoryboard(ShowToast);
                }
            }
        }
        #endregion
        #region Show Favorites Method
        /// <summary>
        /// Toggles the favorites panel, closing an open address bar first either way. Opening swaps
        /// the show button for the collapse button and plays the slide-in storyboard. Closing
        /// collapses the grid and swaps the buttons back.
        /// </summary>
        private void ShowFavorites()
        {
            if (isFavoritesActive == false)
            {
                if (isAddressBarActive)
                {
                    isAddressBarActive = false;
                    Storyboard HideAddress = (Storyboard)this.FindResource("ActionDo_btnHideAddress");
                    this.BeginStoryboard(HideAddress);
                    grdAddressBar.Visibility = Visibility.Collapsed;
                }
                isFavoritesActive = true;
                grdFavorites.Visibility = Visibility.Visible;
                btnShowHideFavorites.Visibility = Visibility.Collapsed;
                btnShowHideFavoritesCollapse.Visibility = Visibility.Visible;
                Storyboard ShowFavs = (Storyboard)this.FindResource("ActionDo_btnShowHideFavorites");
                this.BeginStoryboard(ShowFavs);
                webBrowser.Focus();
            }
            else
            {
                if (isAddressBarActive)
                {
                    isAddressBarActive = false;
                    Storyboard HideAddress = (Storyboard)this.FindResource("ActionDo_btnHideAddress");
                    this.BeginStoryboard(HideAddress);
                    grdAddressBar.Visibility = Visibility.Collapsed;
                }
                isFavoritesActive = false;
                grdFavorites.Visibility = Visibility.Collapsed;
                btnShowHideFavorites.Visibility = Visibility.Visible;
                btnShowHideFavoritesCollapse.Visibility = Visibility.Collapsed;
                webBrowser.Focus();
            }
        }
        #endregion
        #region ZoomIn Method
        /// <summary>
        /// Steps up by 10 while below 400, so from 100 it takes 30 presses to reach 400. At 400,
        /// further presses change nothing.
        /// </summary>
        private void DoZoomIn()
        {
            if (zoomLevel < 400)
            {
                zoomLevel = zoomLevel + 10;
                webBrowser.Zoom(zoomLevel);
            }
        }
        #endregion
        #region ZoomOut Method
        /// <summary>
        /// Stops at 10: from 20, one press gives 10 and the next is ignored, so the level never
        /// reaches 0.
        /// </summary>
        private void DoZoomOut()
        {
            if (zoomLevel > 10)
            {
                zoomLevel = zoomLevel - 10;
                webBrowser.Zoom(zoomLevel);
            }
        }
        #endregion
        #region Auto Keyboard Method
        /// <summary>
        /// Returns 0 after asking a running process with the looked-up name to open its keyboard.
        /// Returns 1 when no such process runs, or when its start.ini build number is 6000 or
        /// lower, which tells callers to show a keyboard themselves. Only the first matching
        /// process receives the message.
        /// </summary>
        public int AutoKeyboard()
        {
            Process[] GarralorTouchProc = System.Diagnostics.Process.GetProcessesByName("GarralorTouch");
            if (GarralorTouchProc.Length > 0)
            {
                IniFile starttouch = new IniFile(@"C:\Program Files\Garralor\Garralor Touch\start.ini");
                if (Convert.ToInt32(starttouch.IniReadValue("Settings", "BuildNumber")) > 6000)
                {
                    SendMessage(GarralorTouchProc[0].MainWindowHandle, KB_OPEN_REQ, 0, 0);
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                return 1;
            }
        }
        #endregion
        #region Update Language Method
        /// <summary>
        /// Looks each tooltip up in currentLanguage by key. The favorite buttons' labels are file
        /// names and are not translated.
        /// </summary>
        private void UpdateText()
        {
            #region Buttons
            btnShowHideAddress.ToolTip = languages.currentLanguage["SHOWHIDEADDRESS"];
            btnGoBack.ToolTip = languages.currentLanguage["BACK"];
            btnGoForward.ToolTip = languages.currentLanguage["FORWARD"];
            btnHome.ToolTip = languages.currentLanguage["HOME"];
            btnShowHideFavorites.ToolTip = languages.currentLanguage["FAVORITES"];
            btnRefresh.ToolTip = languages.currentLanguage["REFRESH"];
            btnStop.ToolTip = languages.currentLanguage["STOP"];
            btnKeyboard.ToolTip = languages.currentLanguage["KEYBOARD"];
            btnToolbox.ToolTip = languages.currentLanguage["TOOLBOX"];
            btnMinimizeApplication.ToolTip = languages.currentLanguage["MINIMIZE"];
            btnAddFavorite.ToolTip = languages.currentLanguage["ADDNEWFAVORITE"];
            btnCloseApplication.ToolTip = languages.currentLanguage["CLOSE"];
            btnZoomOut.ToolTip = languages.currentLanguage["ZOOMOUT"];
            btnZoomIn.ToolTip = languages.currentLanguage["ZOOMIN"];
            btnPrint.ToolTip = languages.currentLanguage["PRINT"];
            btnSettings.ToolTip = languages.currentLanguage["SETTINGS"];
            btnDoCopy.ToolTip = languages.currentLanguage["COPY"];
            btnDoPaste.ToolTip = languages.currentLanguage["PASTE"];
            btnGoAddress.ToolTip = languages.currentLanguage["GO"];
            btnGoSearch.ToolTip = languages.currentLanguage["SEARCH"];
            btnDoClear.ToolTip = languages.currentLanguage["CLEAR"];
            #endregion
        }
        #endregion

        #region Button Click Methods
        private void CloseApplication(object sender, RoutedEventArgs e) { this.Close(); }
        private void MinimizeApplication(object sender, RoutedEventArgs e) { this.WindowState = WindowState.Minimized; }

        private void GoBack(object sender, RoutedEventArgs e) { if (webBrowser.CanGoBack) { webBrowser.GoBack(); } }

        /// <summary>
        /// Tries the external process first through AutoKeyboard. When that returns 1, it starts
        /// the touch keyboard program, or the on-screen keyboard if that file is missing.
        /// </summary>
        private void OpenKeyboard(object sender, RoutedEventArgs e)
        {
            if (AutoKeyboard() == 0)
            {
                return;
            }
            else
            {
                if (File.Exists(tabtippath))
                {
                    Process myProcess = new Process();
                    myProcess.StartInfo.FileName = tabtippath;
                    myProcess.Start();
                }
                else if (File.Exists(oskpath))
                {
                    Process myProcess = new Process();
                    myProcess.StartInfo.FileName = oskpath;
                    myProcess.Start();
                }

            }
        }
        private void OpenSettings(object sender, RoutedEventArgs e) { ShowSettings(); }
        private void btnAdd_Click(object sender, RoutedEventArgs e) { AddFavorite(); }
        private void GoForward(object sender, RoutedEventArgs e) { if (webBrowser.CanGoForward) { webBrowser.GoForward(); } }
        private void DoRefresh(object sender, RoutedEventArgs e) { webBrowser.Refresh(); }
        private void DoStop(object sender, RoutedEventArgs e) { webBrowser.Stop(); btnRefresh.Visibility = Visibility.Visible; btnStop.Visibility = Visibility.Collapsed; }
        private void DoPrint(object sender, RoutedEventArgs e) { webBrowser.ShowPrintDialog(); }

        /// <summary>
        /// Toggles the address bar, always closing favorites first. Opening selects all text, so
        /// typing replaces the current address, and focuses the box, which fires
        /// txtAddressBar_GotFocus and may raise a keyboard. Closing returns focus to the page.
        /// </summary>
        private void ShowHideAddress(object sender, RoutedEventArgs e)
        {
            if (isAddressBarActive)
            {
                if (isFavoritesActive)
                {
                    isFavoritesActive = false;
                    grdFavorites.Visibility = Visibility.Collapsed;
                }
                isAddressBarActive = false;
                grdAddressBar.Visibility = Visibility.Collapsed;
                Storyboard ShowHideAddress = (Storyboard)this.FindResource("ActionDo_btnHideAddress");
                this.BeginStoryboard(ShowHideAddress);
                webBrowser.Focus();
            }
            else
            {
                if (isFavoritesActive)
                {
                    isFavoritesActive = false;
                    grdFavorites.Visibility = Visibility.Collapsed;
                }
                isAddressBarActive = true;
                grdAddressBar.Visibility = Visibility.Visible;
                Storyboard ShowHideAddress = (Storyboard)this.FindResource("ActionDo_btnShowHideAddress");
                this.BeginStoryboard(ShowHideAddress);
                txtAddressBar.SelectAll();
                txtAddressBar.Focus();
            }
        }

        /// <summary>
        /// A plain visibility toggle of the toolbox panel that swaps the two toolbox buttons; no
        /// storyboard is involved.
        /// </summary>
        private void ShowHideToolbox(object sender, RoutedEventArgs e)
        {
            if (isToolboxActive)
            {
                isToolboxActive = false;
                dpToolbox.Visibility = Visibility.Collapsed;
                btnToolbox.Visibility = Visibility.Visible;
                btnToolboxCollapse.Visibility = Visibility.Collapsed;
            }
            else
            {
                isToolboxActive = true;
                dpToolbox.Visibility = Visibility.Visible;
                btnToolbox.Visibility = Visibility.Collapsed;
                btnToolboxCollapse.Visibility = Visibility.Visible;
            }
        }

        private void ShowHideFavorites(object sender, RoutedEventArgs e) { ShowFavorites(); }
        private void ZoomIn(object sender, RoutedEventArgs e) { DoZoomIn(); }
        private void ZoomOut(object sender, RoutedEventArgs e) { DoZoomOut(); }

        /// <summary>
        /// Falls back to a fixed address when myhomepage is empty, without writing that address
        /// back to settings.
        /// </summary>
        private void GoHome(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(myhomepage))
            {
                webBrowser.Url = ToAbsoluteUri(myhomepage);
            }
            else
            {
                webBrowser.Url = new Uri("http://www.msn.com");
            }
        }

        #endregion
        #region WebBrowser Events
        /// <summary>
        /// Runs InjectDisableScript after each completed navigation, then colors the arrows from
        /// the history state: white on blue when a move is possible, light gray on dark gray when
        /// not.
        /// </summary>
        private void webBrowser_Navigated(object sender, System.Windows.Forms.WebBrowserNavigatedEventArgs e)
        {
            webBrowser.InjectDisableScript();
            if (webBrowser.CanGoForward)
            {
                pathArrowForward.Fill = colorWhite;
                ellipseArrowForward.Fill = colorMetroBlue;
            }
            else
            {
                pathArrowForward.Fill = colorLightGray;
                ellipseArrowForward.Fill = colorDarkGray;
            }
            if (webBrowser.CanGoBack)
            {
                pathArrowBack.Fill = colorWhite;
                ellipseArrowBack.Fill = colorMetroBlue;
            }
            else
            {
                pathArrowBack.Fill = colorLightGray;
                ellipseArrowBack.Fill = colorDarkGray;
            }
        }

        /// <summary>
        /// Shows the stop button and the loading grid as a navigation starts. DoStop swaps the
        /// buttons back.
        /// </summary>
        private void webBrowser_Navigating(object sender, System.Windows.Forms.WebBrowserNavigatingEventArgs e)
        {
            btnRefresh.Visibility = Visibility.Collapsed;
            btnStop.Visibility = Visibility.Visible;
            grdLoadingAnim.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Keeps the window title and the address box in step with the page. Convert.ToString gives
        /// an empty string for a null Url.
        /// </summary>
        private void webBrowser_DocumentTitleChanged(object sender, EventArgs e)
        {
            this.Title = webBrowser.Document.Title + " - Garralor TabletBrowser";
            txtAddressBar.Text = Convert.ToString(webBrowser.Url);
        }

        /// <summary>
        /// Handler for the control's OnQuit COM event. Closing the window here also runs OnClosed,
        /// which detaches the display handler.
        /// </summary>
        private void wbEvents2_WindowClosing()
        {
            this.Close();
        }
        /// <summary>
        /// Opens each popup in a new MainWindow. That window is shown and pointed at about:blank so
        /// its Document exists. Its control's Application object is then returned through ppDisp,
        /// so the popup loads there. The new window runs the full constructor again, including the
        /// license call and the file reads.
        /// </summary>
        private void wbEvents2_NewWindow2(ref object ppDisp, ref bool Cancel)
        {
            MainWindow newwindow = new MainWindow();
            newwindow.Show();
            newwindow.webBrowser.Navigate(new Uri("about:blank"));
            IServiceProvider serviceProvider = (IServiceProvider)newwindow.webBrowser.Document.DomDocument;
            // The IWebBrowser2 is reached through the new window's DOM document acting as a COM
            // service provider, with the service and interface GUIDs held in the fields of this
            // class.
            IWebBrowser2 myWebBrowser2 = (IWebBrowser2)serviceProvider.QueryService(ref serviceGuid, ref iid);
            ppDisp = myWebBrowser2.Application;
        }
        #endregion

        #region AddressBar/Url Events
        /// <summary>
        /// Return alone, or Return with any modifier set other than Control by itself, navigates.
        /// Ctrl+Return is left to the command that adds www and .com.
        /// </summary>
        private void NavigateToURLKeyboard(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && e.KeyboardDevice.Modifiers != ModifierKeys.Control) { DoNavigate(); }
        }
        private void NavigateToURLButton(object sender, RoutedEventArgs e) { DoNavigate(); }

        /// <summary>
        /// Always searches, even for text that looks like an address, and hides the address bar.
        /// Unlike DoNavigate, it does not move focus to the page.
        /// </summary>
        private void PassToSearchButton(object sender, RoutedEventArgs e)
        {
            webBrowser.Navigate(mysearchurl + txtAddressBar.Text);
            isAddressBarActive = false;
            Storyboard HideAddress = (Storyboard)this.FindResource("ActionDo_btnHideAddress");
            this.BeginStoryboard(HideAddress);
            grdAddressBar.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Passing true keeps the text on the clipboard after the program exits.
        /// </summary>
        private void DoCopy(object sender, RoutedEventArgs e)
        {
            System.Windows.Clipboard.SetDataObject(txtAddressBar.Text, true);
            txtToastNotification.Text = languages.currentLanguage["ADDRESSCOPIED"].ToString();
            grdToast.Visibility = Visibility.Visible;
            Storyboard ShowToast = (Storyboard)this.FindResource("ActionDo_btnShowToast");
            this.BeginStoryboard(ShowToast);
        }
        private void DoClear(object sender, RoutedEventArgs e)
        {
            txtAddressBar.Text = "";
            txtAddressBar.Focus();
        }
        /// <summary>
        /// Replaces the whole address text. GetText returns an empty string when the clipboard
        /// holds no text.
        /// </summary>
        private void DoPaste(object sender, RoutedEventArgs e)
        {
            txtAddressBar.Text = System.Windows.Clipboard.GetText();
        }
        /// <summary>
        /// Acts only when auto keyboard is on and AutoKeyboard returns 1: it then shows the ink
        /// panel for the box. If that throws a COMException, the touch keyboard is started, or else
        /// the on-screen keyboard. When AutoKeyboard returns 0, it has already sent its open
        /// request.
        /// </summary>
        private void txtAddressBar_GotFocus(object sender, RoutedEventArgs e)
        {
            if (autokeyboard)
            {
                if (AutoKeyboard() == 1)
                {
                    try
                    {
                        inkPanel[txtAddressBar].Show();
                    }
                    catch (System.Runtime.InteropServices.COMException)
                    {
                        if (File.Exists(tabtippath))
                        {
                            Process myProcess = new Process();
                            myProcess.StartInfo.FileName = tabtippath;
                            myProcess.Start();
                        }
                        else if (File.Exists(oskpath))
                        {
                            Process myProcess = new Process();
                            myProcess.StartInfo.FileName = oskpath;
                            myProcess.Start();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Hides the ink panel under the same conditions as the focus handler. A COMException while
        /// hiding is swallowed.
        /// </summary>
        private void txtAddressBar_LostFocus(object sender, RoutedEventArgs e)
        {
            if (autokeyboard)
            {
                if (AutoKeyboard() == 1)
                {
                    try
                    {
                        inkPanel[txtAddressBar].Hide();
                    }
                    catch (System.Runtime.InteropServices.COMException)
                    { }
                }
            }
        }

        #endregion
        #endregion
        #region COM
        /// <summary>
        /// COM declaration of the service-provider interface by its IID. Because it is nested, it
        /// takes precedence over System.IServiceProvider inside MainWindow, so the cast in
        /// wbEvents2_NewWindow2 uses it. QueryService returns an object marshaled as IUnknown,
        /// which is then cast to IWebBrowser2.
        /// </summary>
        [ComImport, Guid("6d5140c1-7436-11ce-8034-00aa006009fa"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IServiceProvider
        {
            [return: MarshalAs(UnmanagedType.IUnknown)]
            object QueryService(ref Guid guidService, ref Guid riid);
        }
        #endregion
    }
}
