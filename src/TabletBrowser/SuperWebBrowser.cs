using System.Reflection;
using System.Windows.Forms;

namespace TabletBrowser
{
    /// <summary>
    /// The Windows Forms WebBrowser with the page zoom and the script that keeps a press-and-hold
    /// from opening the page's context menu. Both do nothing while no page is loaded.
    /// </summary>
    public class SuperWebBrowser : WebBrowser
    {
        /// <summary>
        /// OLECMDID_OPTICAL_ZOOM and OLECMDEXECOPT_DONTPROMPTUSER of the browser's ExecWB.
        /// </summary>
        private const int OLECMDID_OPTICAL_ZOOM = 63;
        private const int OLECMDEXECOPT_DONTPROMPTUSER = 2;

        public void Zoom(int percent)
        {
            if (this.Document == null)
            {
                return;
            }
            this.ActiveXInstance.GetType().InvokeMember("ExecWB", BindingFlags.InvokeMethod, null, this.ActiveXInstance,
                new object[] { OLECMDID_OPTICAL_ZOOM, OLECMDEXECOPT_DONTPROMPTUSER, percent, null });
        }

        public void InjectDisableScript()
        {
            if (this.Document == null)
            {
                return;
            }
            HtmlElement head = this.Document.GetElementsByTagName("head")[0];
            HtmlElement script = this.Document.CreateElement("script");
            script.SetAttribute("text", "document.oncontextmenu = function () { return false; };");
            head.AppendChild(script);
        }
    }
}
