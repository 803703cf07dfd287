namespace SHDocVw
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The events of DWebBrowserEvents2. Subscribe through ComAwareEventInfo: a plain += on this
    /// interface does not reach the COM object.
    /// </summary>
    [ComEventInterface(typeof(DWebBrowserEvents2), null)]
    [TypeIdentifier("eab22ac0-30c1-11cf-a7eb-0000c05bae0b", "SHDocVw.DWebBrowserEvents2_Event")]
    public interface DWebBrowserEvents2_Event
    {
        event DWebBrowserEvents2_NewWindow2EventHandler NewWindow2;

        event DWebBrowserEvents2_OnQuitEventHandler OnQuit;
    }
}
