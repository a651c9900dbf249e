using System;

namespace Callalor.DDP.DesktopObjects
{
    /// <summary>
    /// Marks a public property of a desktop object that is a live value or a link and is therefore
    /// not written to XML.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class NotSerializableAttribute : Attribute
    {
    }
}
