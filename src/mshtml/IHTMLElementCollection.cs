/*
 * Embedded COM interface for an HTML element collection, exposing enumeration so that elements can
 * be walked with foreach.
 */
namespace mshtml
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime;
    using System.Runtime.InteropServices;

    [ComImport, TypeIdentifier, DefaultMember("item"), Guid("3050F21F-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLElementCollection : IEnumerable
    {
        /// <summary>
        /// DispId -4 is the standard COM new-enum member; the custom marshaler turns the returned
        /// IEnumVARIANT into a .NET IEnumerator.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=1.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }
}
