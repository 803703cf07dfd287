/*
 * Handler type for NewWindow2; its ref parameters carry a handler's changes back to the caller.
 */
namespace SHDocVw
{
    using System.Runtime.InteropServices;

    [TypeIdentifier("eab22ac0-30c1-11cf-a7eb-0000c05bae0b", "SHDocVw.DWebBrowserEvents2_NewWindow2EventHandler")]
    public delegate void DWebBrowserEvents2_NewWindow2EventHandler([In, Out, MarshalAs(UnmanagedType.IDispatch)] ref object ppDisp, [In, Out] ref bool Cancel);
}
