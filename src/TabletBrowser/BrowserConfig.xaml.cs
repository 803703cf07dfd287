/*
 * Runs the browser's settings dialog. The constructor copies the owning main window's current
 * values into the controls, and UpdateText fills in the captions from the active language table.
 * On save, each edited value goes back into the main window's fields and is also written through
 * its IniWriteValue helpers. The search list ends with a localized custom entry, and selecting it
 * reveals the panel for adding a provider. Window_Loaded builds the ink input panel that the focus
 * handlers later show or hide for the three text boxes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.IO;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Windows.Forms;
using InkInput;

namespace TabletBrowser
{
    /// <summary>
    /// Interaction logic for BrowserConfig.xaml
    /// </summary>
    public partial class BrowserConfig : Window
    {
        /// <summary>
        /// Owner window, cast once in the constructor; every read and write of a setting goes
        /// through it.
        /// </summary>
        private MainWindow mymainwindow;
        /// <summary>
        /// Created in Window_Loaded; the focus handlers index it by text box and rely on it
        /// existing by then.
        /// </summary>
        protected InkInputPanel inkPanel;
        /// <summary>
        /// Used only to build the license file path in doOpenLicense.
        /// </summary>
        String strProgramFiles = Environment.GetEnvironmentVariable("programfiles");

        /// <summary>
        /// Casting the argument throws InvalidCastException unless a MainWindow is passed. Layout
        /// values other than 0, 1 or 2 leave the layout combo unchanged.
        /// </summary>
        public BrowserConfig(object mainwindow)
        {
            InitializeComponent();
            mymainwindow = (MainWindow)mainwindow;
            txtHomePage.Text = mymainwindow.myhomepage;
            foreach (SearchProvider search in mymainwindow.mysearchproviders)
            {
                cboSearchProvider.Items.Add(search.Name);
            }
            // Appended after all providers, so it is always the last item.
            // cboSearchProvider_SelectionChanged and btnSaveChanges_Click compare against this
            // same localized text.
            cboSearchProvider.Items.Add(mymainwindow.languages.currentLanguage["OPTIONCUSTOM"].ToString());
            cboSearchProvider.SelectedItem = mymainwindow.mysearchname;
            foreach (SuperLanguage lang in mymainwindow.languages.mylanguages)
            {
                cboLanguage.Items.Add(lang.DisplayName);
            }
            cboLanguage.SelectedItem = mymainwindow.languages.currentLanguage.DisplayName;
            // Any stored style other than "Maximized" selects the windowed option.
            if (mymainwindow.mywindowstyle == "Maximized") radio_Maximized.IsChecked = true;
            else radio_Windowed.IsChecked = true;
            if (mymainwindow.IsScrollBarsEnabled) radio_ShowScrollbars.IsChecked = true;
            else radio_HideScrollbars.IsChecked = true;
            if (mymainwindow.autokeyboard) radio_ShowKeyboard.IsChecked = true;
            else radio_HideKeyboard.IsChecked = true;
            if (mymainwindow.mylayoutsetting == 0) cboLayoutStyle.SelectedItem = cbiAutomatic;
            else if (mymainwindow.mylayoutsetting == 1) cboLayoutStyle.SelectedItem = cbiForceRight;
            else if (mymainwindow.mylayoutsetting == 2) cboLayoutStyle.SelectedItem = cbiForceBottom;
            // Runs once per dialog, so a language chosen on save only shows in captions the next
            // time the dialog opens.
            UpdateText();
        }

        /// <summary>
        /// Only fills the box; nothing is stored until Save is pressed.
        /// </summary>
        private void btnSetHomePageCurrent_Click(object sender, RoutedEventArgs e)
        {
            txtHomePage.Text = mymainwindow.txtAddressBar.Text;
        }

        /// <summary>
        /// The provider is written to the search INI straight away, with its name as the section
        /// and Default set to "0". It stays added even if the dialog is later closed without
        /// saving. A name already present writes into the same section and adds a second list
        /// entry. Selecting the new name hides the add panel through SelectionChanged.
        /// </summary>
        private void btnAddSearchProvider_Click(object sender, RoutedEventArgs e)
        {
            SearchProvider newsearch = new SearchProvider();
            newsearch.Name = txtName.Text;
            newsearch.URL = txtURL.Text;
            mymainwindow.search.IniWriteValue(newsearch.Name, "URL", newsearch.URL);
            mymainwindow.search.IniWriteValue(newsearch.Name, "Default", "0");
            mymainwindow.mysearchproviders.Add(newsearch);
            cboSearchProvider.Items.Add(newsearch.Name);
            cboSearchProvider.SelectedItem = newsearch.Name;
        }

        /// <summary>
        /// Each setting is applied to the main window's field and written to the "General" section.
        /// IsChecked is a nullable bool, and == true is already false for null.
        /// </summary>
        private void btnSaveChanges_Click(object sender, RoutedEventArgs e)
        {
            mymainwindow.myhomepage = txtHomePage.Text;
            mymainwindow.settings.IniWriteValue("General", "HomePage", txtHomePage.Text);
            if (radio_Maximized.IsChecked == true && radio_Maximized.IsChecked != null) 
            { 
                mymainwindow.mywindowstyle = "Maximized";
                mymainwindow.settings.IniWriteValue("General", "WindowStyle", "Maximized");
            }
            else 
            {
                mymainwindow.mywindowstyle = "Windowed";
                mymainwindow.settings.IniWriteValue("General", "WindowStyle", "Windowed");
            }
            if (radio_ShowScrollbars.IsChecked == true && radio_ShowScrollbars.IsChecked != null)
            {
                mymainwindow.IsScrollBarsEnabled = true;
                mymainwindow.settings.IniWriteValue("General", "ScrollBars", "1");
            }
            else
            {
                mymainwindow.IsScrollBarsEnabled = false;
                mymainwindow.settings.IniWriteValue("General", "ScrollBars", "0");
            }
            if (radio_ShowKeyboard.IsChecked == true && radio_ShowKeyboard.IsChecked != null)
            {
                mymainwindow.autokeyboard = true;
                mymainwindow.settings.IniWriteValue("General", "AutoKeyboard", "1");
            }
            else
            {
                mymainwindow.autokeyboard = false;
                mymainwindow.settings.IniWriteValue("General", "AutoKeyboard", "0");
            }
            // If the custom entry is still selected, the selection falls back to the current
            // default. This keeps the custom text from being taken as a provider name before that
            // entry is removed.
            if (cboSearchProvider.SelectedItem.ToString() == mymainwindow.languages.currentLanguage["OPTIONCUSTOM"].ToString())
            {
                cboSearchProvider.SelectedItem = mymainwindow.mysearchname;
            }
            cboSearchProvider.Items.Remove(mymainwindow.languages.currentLanguage["OPTIONCUSTOM"].ToString());
            // Runs only when the choice differs. Every provider is visited: the one whose name
            // matches gets Default "1", and its name and URL become the main window's active
            // search; all others get "0".
            if (cboSearchProvider.SelectedItem.ToString() != mymainwindow.mysearchname)
            {
                foreach (SearchProvider search in mymainwindow.mysearchproviders)
                {
                    if (search.Name != cboSearchProvider.SelectedItem.ToString())
                    {
                        search.IsDefault = false;
                        mymainwindow.search.IniWriteValue(search.Name, "Default", "0");
                    }
                    else
                    {
                        search.IsDefault = true;
                        mymainwindow.search.IniWriteValue(search.Name, "Default", "1");
                        mymainwindow.mysearchname = search.Name;
                        mymainwindow.mysearchurl = search.URL;
                    }
                }
            }
            // The combo shows display names, but UpdateLanguage and the INI receive the language's
            // internal Name.
            if (cboLanguage.SelectedItem.ToString() != mymainwindow.languages.currentLanguage.DisplayName)
            {
                foreach (SuperLanguage lang in mymainwindow.languages.mylanguages)
                {
                    if (lang.DisplayName == cboLanguage.SelectedItem.ToString())
                    {
                        mymainwindow.languages.UpdateLanguage(lang.Name);
                        mymainwindow.settings.IniWriteValue("General", "Language", lang.Name);                        
                    }
                }
            }
            // These compare the selected object by reference to the three ComboBoxItems and use
            // the same 0/1/2 mapping as the constructor.
            if (cboLayoutStyle.SelectedItem == cbiAutomatic)
            {
                mymainwindow.settings.IniWriteValue("General", "Layout", "0");
                mymainwindow.mylayoutsetting = 0;
            }
            else if (cboLayoutStyle.SelectedItem == cbiForceRight)
            {
                mymainwindow.settings.IniWriteValue("General", "Layout", "1");
                mymainwindow.mylayoutsetting = 1;
            }
            else if (cboLayoutStyle.SelectedItem == cbiForceBottom)
            {
                mymainwindow.settings.IniWriteValue("General", "Layout", "2");
                mymainwindow.mylayoutsetting = 2;
            }
            // Tells a ShowDialog caller that the changes were saved.
            DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Hidden rather than Collapsed, so the panel keeps its space in the layout while
        /// invisible.
        /// </summary>
        private void cboSearchProvider_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cboSearchProvider.SelectedItem.ToString() == mymainwindow.languages.currentLanguage["OPTIONCUSTOM"].ToString())
            {
                cvsAddNewSearchProvider.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                cvsAddNewSearchProvider.Visibility = System.Windows.Visibility.Hidden;
            } 
        }

        /// <summary>
        /// Opens the Internet Options control panel file only if it exists at that fixed path, and
        /// closes the dialog without saving. If the file is missing, nothing happens.
        /// </summary>
        private void doOpenAdvanced(object sender, RoutedEventArgs e)
        {
            if (File.Exists("c:\\windows\\system32\\inetcpl.cpl"))
            {
                System.Diagnostics.Process iec = new System.Diagnostics.Process();
                iec.StartInfo.FileName="c:\\windows\\system32\\inetcpl.cpl";
                iec.Start();
                Close();
            }
        }

        private void doOpenFeedback(object sender, RoutedEventArgs e)
        {
            Version myversion = System.Reflection.Assembly.GetEntryAssembly().GetName().Version;
            mymainwindow.webBrowser.Navigate("http://garralor.example/feedback.asp?action=redir&prod=TabletBrowser&ver=" + myversion.ToString());
            Close();
        }

        /// <summary>
        /// Loads in the main browser and closes the dialog without saving.
        /// </summary>
        private void doOpenSupport(object sender, RoutedEventArgs e)
        {
            mymainwindow.webBrowser.Navigate("http://garralor.example/support.asp");
            Close();
        }

        /// <summary>
        /// Opens the document with whatever program the shell associates with it; the dialog stays
        /// open.
        /// </summary>
        private void doOpenLicense(object sender, RoutedEventArgs e)
        {
            Process.Start(strProgramFiles + "\\Garralor\\TabletBrowser\\Garralor License Agreement.rtf");
        }

        /// <summary>
        /// Every caption is looked up by key in the current language table. Radio buttons and combo
        /// items receive the table object itself, while text blocks get its string form.
        /// </summary>
        private void UpdateText()
        {
            txtGeneral.Text = mymainwindow.languages.currentLanguage["BUTTONGENERAL"].ToString();
            txtSearch.Text = mymainwindow.languages.currentLanguage["BUTTONSEARCH"].ToString();
            txtLayout.Text = mymainwindow.languages.currentLanguage["BUTTONLAYOUTROTATION"].ToString();
            txtLanguage.Text = mymainwindow.languages.currentLanguage["BUTTONLANGUAGE"].ToString();
            txtAdvanced.Text = mymainwindow.languages.currentLanguage["BUTTONADVANCED"].ToString();
            txtFeedback.Text = mymainwindow.languages.currentLanguage["BUTTONFEEDBACK"].ToString();
            lblHomePage.Text = mymainwindow.languages.currentLanguage["LABELHOMEPAGE"].ToString();
            txtSetHomePageCurrent.Text = mymainwindow.languages.currentLanguage["USECURRENT"].ToString();
            lblWindowMode.Text = mymainwindow.languages.currentLanguage["WINDOWMODE"].ToString();
            radio_Maximized.Content = mymainwindow.languages.currentLanguage["FULLSCREEN"];
            radio_Windowed.Content = mymainwindow.languages.currentLanguage["WINDOWED"];
            lblScrollbars.Text = mymainwindow.languages.currentLanguage["SCROLLBARVISIBILITY"].ToString();
            txtScrollbar.Text = mymainwindow.languages.currentLanguage["VISIBILITYHELP"].ToString();
            radio_HideScrollbars.Content = mymainwindow.languages.currentLanguage["HIDESCROLLBARS"];
            radio_ShowScrollbars.Content = mymainwindow.languages.currentLanguage["SHOWSCROLLBARS"];
            lblLanguage.Text = mymainwindow.languages.currentLanguage["BUTTONLANGUAGE"].ToString();
            txtCloseHelp.Text = mymainwindow.languages.currentLanguage["OK"].ToString();
            txtSearchProvider.Text = mymainwindow.languages.currentLanguage["DEFAULTSEARCHPROVIDER"].ToString();
            txtProviderName.Text = mymainwindow.languages.currentLanguage["SEARCHPROVIDERNAME"].ToString();
            txtSearchString.Text = mymainwindow.languages.currentLanguage["SEARCHSTRING"].ToString();
            txtAddSearchProvider.Text = mymainwindow.languages.currentLanguage["ADDSEARCHPROVIDER"].ToString();
            txtAbout.Text = mymainwindow.languages.currentLanguage["BUTTONABOUT"].ToString();
            lblLayoutStyle.Text = mymainwindow.languages.currentLanguage["LAYOUTSTYLE"].ToString();
            cbiAutomatic.Content = mymainwindow.languages.currentLanguage["OPTIONAUTOMATIC"];
            cbiForceRight.Content = mymainwindow.languages.currentLanguage["OPTIONFORCERIGHT"];
            cbiForceBottom.Content = mymainwindow.languages.currentLanguage["OPTIONFORCEBOTTOM"];
            lblKeyboardSettings.Text = mymainwindow.languages.currentLanguage["KEYBOARDSETTINGS"].ToString();
            radio_ShowKeyboard.Content = mymainwindow.languages.currentLanguage["KEYBOARDENABLED"];
            radio_HideKeyboard.Content = mymainwindow.languages.currentLanguage["KEYBOARDDISABLED"];
            txtOpenAdvanced.Text = mymainwindow.languages.currentLanguage["IESETTINGS"].ToString();
            txtSaveChanges.Text = mymainwindow.languages.currentLanguage["SAVECHANGES"].ToString();
            // A fixed product name follows the localized word.
            lblAbout.Text = mymainwindow.languages.currentLanguage["BUTTONABOUT"].ToString() + " Garralor TabletBrowser";
            Version myversion = System.Reflection.Assembly.GetEntryAssembly().GetName().Version;
            lblVersion.Text = mymainwindow.languages.currentLanguage["VERSION"].ToString() + ": " + myversion.ToString();
            // The shown date is the last write time of the executing assembly's file, formatted
            // with the current culture's short date pattern.
            DateTime dtCompiled = new System.IO.FileInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).LastWriteTime;
            lblBuildDate.Text = mymainwindow.languages.currentLanguage["BUILDDATE"].ToString() + ": " + dtCompiled.ToShortDateString();
            lblSupport.Text = mymainwindow.languages.currentLanguage["SERVICEANDSUPPORT"].ToString();
            lblLicenseTerms.Text = mymainwindow.languages.currentLanguage["LICENSETERMS"].ToString();
        }

        /// <summary>
        /// The panel is built around the home page box, and then the name and URL boxes are
        /// attached, so the focus handlers can find all three through the indexer.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            inkPanel = new InkInputPanel(txtHomePage, false);
            inkPanel.AddAttachedTextBox(txtName, false);
            inkPanel.AddAttachedTextBox(txtURL, false);
        }

        /// <summary>
        /// The panel is shown only when the user setting is on and AutoKeyboard returns 1. COM
        /// errors from the panel are swallowed, so focus changes still go ahead.
        /// </summary>
        private void txtHomePage_GotFocus(object sender, RoutedEventArgs e)
        {
            if (mymainwindow.autokeyboard && mymainwindow.AutoKeyboard() == 1)
            {
                try
                {
                    inkPanel[txtHomePage].Show();
                }
                catch (COMException)
                {
                    
                }
            }
        }

        /// <summary>
        /// Hides the panel under the same two conditions as showing it; COM errors are ignored.
        /// </summary>
        private void txtHomePage_LostFocus(object sender, RoutedEventArgs e)
        {
            if (mymainwindow.autokeyboard && mymainwindow.AutoKeyboard() == 1)
            {
                try
                {
                    inkPanel[txtHomePage].Hide();
                }
                catch (COMException)
                {

                }
            }
        }

        /// <summary>
        /// Same rule as the home page box, applied to the provider name box.
        /// </summary>
        private void txtName_GotFocus(object sender, RoutedEventArgs e)
        {
            if (mymainwindow.autokeyboard && mymainwindow.AutoKeyboard() == 1)
            {
                try
                {
                    inkPanel[txtName].Show();
                }
                catch (COMException)
                {

                }
            }
        }

        /// <summary>
        /// Hides the panel for the provider name box under the same conditions.
        /// </summary>
        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            if (mymainwindow.autokeyboard && mymainwindow.AutoKeyboard() == 1)
            {
                try
                {
                    inkPanel[txtName].Hide();
                }
                catch (COMException)
                {

                }
            }
        }

        /// <summary>
        /// Hides the panel for the search URL box; COM errors are ignored.
        /// </summary>
        private void txtURL_LostFocus(object sender, RoutedEventArgs e)
        {
            if (mymainwindow.autokeyboard && mymainwindow.AutoKeyboard() == 1)
            {
                try
                {
                    inkPanel[txtURL].Hide();
                }
                catch (COMException)
                {

                }
            }
        }

        /// <summary>
        /// Shows the panel for the search URL box under the same setting and AutoKeyboard check.
        /// </summary>
        private void txtURL_GotFocus(object sender, RoutedEventArgs e)
        {
            if (mymainwindow.autokeyboard && mymainwindow.AutoKeyboard() == 1)
            {
                try
                {
                    inkPanel[txtURL].Show();
                }
                catch (COMException)
                {

                }
            }
        }
    }

}
