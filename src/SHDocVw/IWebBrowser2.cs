/*
 * Embedded COM dispatch interface for the web browser control that combines two base browser
 * interfaces and adds an Application property.
 */
namespace SHDocVw
{
    using System;
    using System.Reflection;
    using System.Runtime;
    using System.Runtime.InteropServices;

    [ComImport, Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeIdentifier, DefaultMember("Name")]
    public interface IWebBrowser2 : IWebBrowserApp, IWebBrowser
    {
        object Application
        {
            // Dispatch ID 200 selects Application, and the result is marshaled as an IDispatch
            // pointer.
            [DispId(200)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
    }
}
