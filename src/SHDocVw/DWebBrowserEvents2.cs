namespace SHDocVw
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The browser's event interface, with only the two events that MainWindow handles.
    /// ComAwareEventInfo finds each method by its event's name and subscribes by its DispId.
    /// </summary>
    [ComImport, Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeIdentifier]
    public interface DWebBrowserEvents2
    {
        [DispId(251)]
        void NewWindow2([In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object ppDisp, [In, Out] ref bool Cancel);

        [DispId(253)]
        void OnQuit();
    }
}
