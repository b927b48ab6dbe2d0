using System;

namespace Evrania.Common.Config
{
    /// <summary>
    /// Indicates to the library that a property will be returned as CDATA. You need to set it on an attribute, because properties don't come with metadata.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class CDataConfigurationPropertyAttribute : Attribute
    {
    }
}
