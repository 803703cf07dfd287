/*
 * Loads interface translations from .ini files in a Languages folder under the application's base
 * directory. GetLanguages must run first: it lists the files and records each one's file name and
 * display name in mylanguages. PopulateLanguageData then reopens each listed file by that name and
 * copies a fixed set of TRANSLATIONS keys into one SuperHashTable per language in myLangTables.
 * UpdateLanguage picks one of those tables by name into currentLanguage, where callers read
 * strings by key.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO;

namespace TabletBrowser
{
    public class Localization
    {
        /// <summary>
        /// Filled by GetLanguages in the order Directory.GetFiles returns; each call appends, so
        /// calling it twice lists every language twice.
        /// </summary>
        public List<SuperLanguage> mylanguages = new List<SuperLanguage>();
        /// <summary>
        /// Holds one table per entry of mylanguages, in the same order, and is appended to on each
        /// PopulateLanguageData call, so repeated calls leave several tables sharing one Name.
        /// </summary>
        public List<SuperHashTable> myLangTables = new List<SuperHashTable>();
        /// <summary>
        /// Starts as an empty table with a null Name, so a Hashtable lookup by key returns null
        /// until UpdateLanguage finds a match.
        /// </summary>
        public SuperHashTable currentLanguage = new SuperHashTable();

        /// <summary>
        /// Builds only the name list; no translations are read here, so myLangTables stays empty
        /// until PopulateLanguageData runs.
        /// </summary>
        public void GetLanguages()
        {
            string appDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // PopulateLanguageData builds the same path from the same base directory, and the two
            // must agree because it reopens files by Name.
            string languageDirectory = appDirectory + "\\Languages\\";
            // Only files directly under Languages are listed, because PopulateLanguageData
            // reopens each one there by name. Directory.GetFiles throws if the Languages folder is
            // missing.
            var files = Directory.GetFiles(languageDirectory, "*.ini", SearchOption.TopDirectoryOnly);
            foreach (string file in files)
            {
                SuperLanguage lang = new SuperLanguage();
                // Name is the file name without its extension, e.g. "de.ini" gives "de"; it is
                // both the key that UpdateLanguage matches and the part PopulateLanguageData turns
                // back into a path.
                lang.Name = Path.GetFileNameWithoutExtension(file);
                IniFile langini = new IniFile(file);
                // The display name comes from the MAIN section, apart from the TRANSLATIONS
                // section read later.
                lang.DisplayName = langini.IniReadValue("MAIN", "Language_Name");
                mylanguages.Add(lang);
            }
        }

        /// <summary>
        /// Depends on GetLanguages having filled mylanguages; with an empty list nothing is added
        /// and currentLanguage can never change.
        /// </summary>
        public void PopulateLanguageData()
        {
            foreach (SuperLanguage lang in mylanguages)
            {
                SuperHashTable languageTable = new SuperHashTable();
                languageTable.Name = lang.Name;
                languageTable.DisplayName = lang.DisplayName;
                // The table is put in the list before it is filled; the list holds the same
                // object, so the Add calls below still show up in it, and if a read throws the
                // partly filled table stays listed.
                myLangTables.Add(languageTable);
                string appDirectory = AppDomain.CurrentDomain.BaseDirectory;
                string languageDirectory = appDirectory + "\\Languages\\";
                // The path is rebuilt from Name, so the file must still sit where GetLanguages
                // found it.
                IniFile langini = new IniFile(languageDirectory + lang.Name + ".ini");
                // Every language gets this same fixed key set. Hashtable.Add throws on a duplicate
                // key, so each key may appear only once in this list. Values are stored exactly as
                // IniReadValue returns them.
                languageTable.Add("SHOWHIDEADDRESS", langini.IniReadValue("TRANSLATIONS", "SHOWHIDEADDRESS"));
                languageTable.Add("BACK", langini.IniReadValue("TRANSLATIONS", "BACK"));
                languageTable.Add("FORWARD", langini.IniReadValue("TRANSLATIONS", "FORWARD"));
                languageTable.Add("HOME", langini.IniReadValue("TRANSLATIONS", "HOME"));
                languageTable.Add("FAVORITES", langini.IniReadValue("TRANSLATIONS", "FAVORITES"));
                languageTable.Add("REFRESH", langini.IniReadValue("TRANSLATIONS", "REFRESH"));
                languageTable.Add("STOP", langini.IniReadValue("TRANSLATIONS", "STOP"));
                languageTable.Add("KEYBOARD", langini.IniReadValue("TRANSLATIONS", "KEYBOARD"));
                languageTable.Add("TOOLBOX", langini.IniReadValue("TRANSLATIONS", "TOOLBOX"));
                languageTable.Add("MINIMIZE", langini.IniReadValue("TRANSLATIONS", "MINIMIZE"));
                languageTable.Add("CLOSE", langini.IniReadValue("TRANSLATIONS", "CLOSE"));
                languageTable.Add("ZOOMOUT", langini.IniReadValue("TRANSLATIONS", "ZOOMOUT"));
                languageTable.Add("ZOOMIN", langini.IniReadValue("TRANSLATIONS", "ZOOMIN"));
                languageTable.Add("PRINT", langini.IniReadValue("TRANSLATIONS", "PRINT"));
                languageTable.Add("SETTINGS", langini.IniReadValue("TRANSLATIONS", "SETTINGS"));
                languageTable.Add("COPY", langini.IniReadValue("TRANSLATIONS", "COPY"));
                languageTable.Add("PASTE", langini.IniReadValue("TRANSLATIONS", "PASTE"));
                languageTable.Add("GO", langini.IniReadValue("TRANSLATIONS", "GO"));
                languageTable.Add("SEARCH", langini.IniReadValue("TRANSLATIONS", "SEARCH"));
                languageTable.Add("OK", langini.IniReadValue("TRANSLATIONS", "OK"));
                languageTable.Add("CANCEL", langini.IniReadValue("TRANSLATIONS", "CANCEL"));
                languageTable.Add("REPAIR", langini.IniReadValue("TRANSLATIONS", "REPAIR"));
                languageTable.Add("CLEAR", langini.IniReadValue("TRANSLATIONS", "CLEAR"));
                // The BUTTON keys, like every key here, are matched exactly, so the TRANSLATIONS
                // section of each .ini file has to spell them the same way.
                languageTable.Add("BUTTONGENERAL", langini.IniReadValue("TRANSLATIONS", "BUTTONGENERAL"));
                languageTable.Add("BUTTONSEARCH", langini.IniReadValue("TRANSLATIONS", "BUTTONSEARCH"));
                languageTable.Add("BUTTONLAYOUTROTATION", langini.IniReadValue("TRANSLATIONS", "BUTTONLAYOUTROTATION"));
                languageTable.Add("BUTTONADVANCED", langini.IniReadValue("TRANSLATIONS", "BUTTONADVANCED"));
                languageTable.Add("BUTTONFEEDBACK", langini.IniReadValue("TRANSLATIONS", "BUTTONFEEDBACK"));
                languageTable.Add("BUTTONLANGUAGE", langini.IniReadValue("TRANSLATIONS", "BUTTONLANGUAGE"));
                languageTable.Add("BUTTONABOUT", langini.IniReadValue("TRANSLATIONS", "BUTTONABOUT"));
                languageTable.Add("LABELHOMEPAGE", langini.IniReadValue("TRANSLATIONS", "LABELHOMEPAGE"));
                languageTable.Add("USECURRENT", langini.IniReadValue("TRANSLATIONS", "USECURRENT"));
                languageTable.Add("WINDOWMODE", langini.IniReadValue("TRANSLATIONS", "WINDOWMODE"));
                languageTable.Add("FULLSCREEN", langini.IniReadValue("TRANSLATIONS", "FULLSCREEN"));
                languageTable.Add("WINDOWED", langini.IniReadValue("TRANSLATIONS", "WINDOWED"));
                languageTable.Add("SCROLLBARVISIBILITY", langini.IniReadValue("TRANSLATIONS", "SCROLLBARVISIBILITY"));
                languageTable.Add("VISIBILITYHELP", langini.IniReadValue("TRANSLATIONS", "VISIBILITYHELP"));
                languageTable.Add("HIDESCROLLBARS", langini.IniReadValue("TRANSLATIONS", "HIDESCROLLBARS"));
                languageTable.Add("SHOWSCROLLBARS", langini.IniReadValue("TRANSLATIONS", "SHOWSCROLLBARS"));
                languageTable.Add("DEFAULTSEARCHPROVIDER", langini.IniReadValue("TRANSLATIONS", "DEFAULTSEARCHPROVIDER"));
                languageTable.Add("OPTIONCUSTOM", langini.IniReadValue("TRANSLATIONS", "OPTIONCUSTOM"));
                languageTable.Add("SEARCHPROVIDERNAME", langini.IniReadValue("TRANSLATIONS", "SEARCHPROVIDERNAME"));
                languageTable.Add("SEARCHSTRING", langini.IniReadValue("TRANSLATIONS", "SEARCHSTRING"));
                languageTable.Add("ADDSEARCHPROVIDER", langini.IniReadValue("TRANSLATIONS", "ADDSEARCHPROVIDER"));
                languageTable.Add("LAYOUTSTYLE", langini.IniReadValue("TRANSLATIONS", "LAYOUTSTYLE"));
                languageTable.Add("OPTIONAUTOMATIC", langini.IniReadValue("TRANSLATIONS", "OPTIONAUTOMATIC"));
                languageTable.Add("OPTIONFORCERIGHT", langini.IniReadValue("TRANSLATIONS", "OPTIONFORCERIGHT"));
                languageTable.Add("OPTIONFORCEBOTTOM", langini.IniReadValue("TRANSLATIONS", "OPTIONFORCEBOTTOM"));
                languageTable.Add("SAVECHANGES", langini.IniReadValue("TRANSLATIONS", "SAVECHANGES"));
                languageTable.Add("ADDNEWFAVORITE", langini.IniReadValue("TRANSLATIONS", "ADDNEWFAVORITE"));
                languageTable.Add("FAVORITENAME", langini.IniReadValue("TRANSLATIONS", "FAVORITENAME"));
                languageTable.Add("FAVORITEURL", langini.IniReadValue("TRANSLATIONS", "FAVORITEURL"));
                languageTable.Add("SETTINGSSAVED", langini.IniReadValue("TRANSLATIONS", "SETTINGSSAVED"));
                languageTable.Add("ADDRESSCOPIED", langini.IniReadValue("TRANSLATIONS", "ADDRESSCOPIED"));
                languageTable.Add("FAVORITEADDED", langini.IniReadValue("TRANSLATIONS", "FAVORITEADDED"));
                languageTable.Add("REPAIRSETTINGS", langini.IniReadValue("TRANSLATIONS", "REPAIRSETTINGS"));
                languageTable.Add("REPAIRPROVIDERS", langini.IniReadValue("TRANSLATIONS", "REPAIRPROVIDERS"));
                languageTable.Add("KEYBOARDSETTINGS", langini.IniReadValue("TRANSLATIONS", "KEYBOARDSETTINGS"));
                languageTable.Add("KEYBOARDENABLED", langini.IniReadValue("TRANSLATIONS", "KEYBOARDENABLED"));
                languageTable.Add("KEYBOARDDISABLED", langini.IniReadValue("TRANSLATIONS", "KEYBOARDDISABLED"));
                languageTable.Add("IESETTINGS", langini.IniReadValue("TRANSLATIONS", "IESETTINGS"));
                languageTable.Add("VERSION", langini.IniReadValue("TRANSLATIONS", "VERSION"));
                languageTable.Add("BUILDDATE", langini.IniReadValue("TRANSLATIONS", "BUILDDATE"));
                languageTable.Add("SERVICEANDSUPPORT", langini.IniReadValue("TRANSLATIONS", "SERVICEANDSUPPORT"));
                // The last key read; a new interface string needs a line here and an entry of that
                // name in each file's TRANSLATIONS section.
                languageTable.Add("LICENSETERMS", langini.IniReadValue("TRANSLATIONS", "LICENSETERMS"));
            }
        }

        /// <summary>
        /// Scans every table and compares Name with == (ordinal, case-sensitive). With no break,
        /// the last match wins when names repeat, e.g. tables "en", "de", "de" with hashName "de"
        /// select the third. With no match currentLanguage keeps its old table. The list entry
        /// itself becomes currentLanguage, not a copy.
        /// </summary>
        public void UpdateLanguage(string hashName)
        {
            foreach (SuperHashTable translations in myLangTables)
            {
                if (translations.Name == hashName)
                {
                    currentLanguage = translations;
                }
            }
        }
    }

    /// <summary>
    /// Name and display-name pair that GetLanguages makes for each .ini file; PopulateLanguageData
    /// copies both onto the matching table.
    /// </summary>
    public class SuperLanguage : Object
    {
        private string myname;

        public string Name
        {
            get { return this.myname; }
            set { this.myname = value; }
        }

        private string mydisplayname;

        public string DisplayName
        {
            get { return this.mydisplayname; }
            set { this.mydisplayname = value; }
        }
    }

    /// <summary>
    /// One language's translations, keyed by the names that PopulateLanguageData reads, with the
    /// language's Name and DisplayName beside them.
    /// </summary>
    public class SuperHashTable : System.Collections.Hashtable
    {
        /// <summary>
        /// Compared by UpdateLanguage; set from the .ini file name without extension.
        /// </summary>
        private string myname;

        public string Name
        {
            get { return this.myname; }
            set { this.myname = value; }
        }

        /// <summary>
        /// Copied from the file's MAIN Language_Name value, while Name stays the file name.
        /// </summary>
        private string mydisplayname;

        public string DisplayName
        {
            get { return this.mydisplayname; }
            set { this.mydisplayname = value; }
        }
    }
}
