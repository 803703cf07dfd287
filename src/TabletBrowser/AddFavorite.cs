/*
 * Dialog that saves a web page as an Internet shortcut in the user's Favorites folder. The owning
 * MainWindow supplies the localized captions and the on-screen keyboard setting. The constructor
 * cleans the proposed name and fills both text boxes. Clicking Add cleans the name again, creates
 * the .url file and writes the URL into its InternetShortcut section. SearchProvider is a separate
 * plain holder for one search engine entry.
 */
namespace TabletBrowser
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// AddFavorite
    /// </summary>
    public partial class AddFavorite : System.Windows.Window {
        
        /// <summary>
        /// Cast from the constructor argument; it is used for localized strings and the
        /// auto-keyboard checks.
        /// </summary>
        private MainWindow mymainwindow;

        private string myfavspath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Favorites);

        /// <summary>
        /// Characters not allowed in file names or paths; each one is replaced by a space before
        /// the name becomes a file name.
        /// </summary>
        private IEnumerable<char> invalidChars = System.IO.Path.GetInvalidFileNameChars().Concat(System.IO.Path.GetInvalidPathChars());

        public AddFavorite(object mymainform, string myfavname, string myfavurl)
        {
            mymainwindow = (MainWindow)mymainform;
            this.InitializeComponent();
            // Example: the title "News: Today" becomes "News  Today", because the colon is not
            // allowed in file names.
            foreach (char a in invalidChars)
            {
                myfavname = myfavname.Replace(a, ' ');
            }
            txtName.Text = myfavname;
            txtURL.Text = myfavurl;
            this.UpdateText();
        }
        protected InkInput.InkInputPanel inkPanel;

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            foreach (char a in invalidChars)
            {
                // Cleaned again because the user may have typed invalid characters after the
                // constructor ran.
                txtName.Text = txtName.Text.Replace(a, ' ');
            }
            string myfavname = myfavspath + @"\" + txtName.Text + ".url";
            // CreateNew throws if the shortcut already exists; catching that lets the code go on
            // and rewrite the URL in the existing file.
            try
            {
                FileStream fs = new FileStream(myfavname, FileMode.CreateNew);
                fs.Close();
            }
            catch (IOException)
            {
            }
            IniFile oINI = new IniFile(myfavname);
            oINI.IniWriteValue("InternetShortcut", "URL", txtURL.Text);
            // A caller that opened the dialog with ShowDialog gets true here, while Cancel closes
            // without setting it.
            DialogResult = true;
            this.Close();
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void UpdateText()
        {
            this.txtTitle.Text = mymainwindow.languages.currentLanguage["ADDNEWFAVORITE"].ToString();
            this.lblName.Text = mymainwindow.languages.currentLanguage["FAVORITENAME"].ToString();
            this.lblURL.Text = mymainwindow.languages.currentLanguage["FAVORITEURL"].ToString();
            this.btnAdd.Content = mymainwindow.languages.currentLanguage["OK"];
            this.btnCancel.Content = mymainwindow.languages.currentLanguage["CANCEL"];
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The panel is created on Loaded and serves both text boxes; the focus handlers below
            // index into it by text box.
            this.inkPanel = new InkInput.InkInputPanel(this.txtName, false);
            this.inkPanel.AddAttachedTextBox(this.txtURL, false);
        }

        private void txtName_GotFocus(object sender, RoutedEventArgs e)
        {
            // The panel is shown only when auto keyboard is enabled and AutoKeyboard() returns 1,
            // and COM errors from the panel are swallowed so focus handling goes on.
            if (mymainwindow.autokeyboard && mymainwindow.AutoKeyboard() == 1)
            {
                try
                {
                    this.inkPanel[this.txtName].Show();
                }
                catch (COMException)
                {
                }
            }
        }

        private void txtName_LostFocus(object sender, RoutedEventArgs e)
        {
            if (mymainwindow.autokeyboard && mymainwindow.AutoKeyboard() == 1)
            {
                try
                {
                    this.inkPanel[this.txtName].Hide();
                }
                catch (COMException)
                {
                }
            }
        }

        private void txtURL_GotFocus(object sender, RoutedEventArgs e)
        {
            if (mymainwindow.autokeyboard && mymainwindow.AutoKeyboard() == 1)
            {
                try
                {
                    this.inkPanel[this.txtURL].Show();
                }
                catch (COMException)
                {
                }
            }
        }

        private void txtURL_LostFocus(object sender, RoutedEventArgs e)
        {
            if (mymainwindow.autokeyboard && mymainwindow.AutoKeyboard() == 1)
            {
                try
                {
                    this.inkPanel[this.txtURL].Hide();
                }
                catch (COMException)
                {
                }
            }
        }
    }
    
    /// <summary>
    /// Plain data holder for a search engine entry: its URL, its display name and whether it is the
    /// default.
    /// </summary>
    public class SearchProvider
    {    
        private string myspurl;

        public string URL
        {
            get { return myspurl; }
            set { myspurl = value; }
        }
        private string myspname;

        public string Name
        {
            get { return myspname; }
            set { myspname = value; }
        }

        private bool amidefault;

        public bool IsDefault
        {
            get { return amidefault; }
            set { amidefault = value; }
        }
    }
}
