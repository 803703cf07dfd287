/*
 * A WPF Button subclass that carries three extra values, a URL string, an icon string and an
 * integer icon index, as plain get/set properties with no checks or side effects.
 */
using System.Windows.Controls;

namespace TabletBrowser
{
    public class FavButton : Button
    {
        private string myfavurl;

        public string favurl
        {
            get { return this.myfavurl; }
            set { this.myfavurl = value; }
        }

        private string myfavicon;

        public string favicon
        {
            get { return this.myfavicon; }
            set { this.myfavicon = value; }
        }

        private int myfaviconindex;

        public int faviconindex
        {
            get { return this.myfaviconindex; }
            set { this.myfaviconindex = value; }
        }

    }
}
