/*
 * Empty COM interface type, declared so that its Guid identifies it.
 */
namespace SHDocVw
{
    using System.Runtime.InteropServices;

    [ComImport, Guid("0002DF05-0000-0000-C000-000000000046"), TypeIdentifier]
    public interface IWebBrowserApp
    {
    }
}
