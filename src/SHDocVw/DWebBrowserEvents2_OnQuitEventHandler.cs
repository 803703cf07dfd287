/*
 * Parameterless delegate for the web browser's quit event, matched by its COM type identifier.
 */
namespace SHDocVw
{
    using System.Runtime.InteropServices;

    [TypeIdentifier("eab22ac0-30c1-11cf-a7eb-0000c05bae0b", "SHDocVw.DWebBrowserEvents2_OnQuitEventHandler")]
    public delegate void DWebBrowserEvents2_OnQuitEventHandler();
}
