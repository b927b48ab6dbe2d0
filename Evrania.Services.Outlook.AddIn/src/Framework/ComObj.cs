namespace Evrania.Services.Outlook.Framework.Mapi
{
    /// <summary>
    /// Releases a mail-client object without a ComObj&lt;T&gt; wrapper, as a call on the object itself
    /// (<c>item.SafeRelease(true)</c>) or on ComObj (<c>ComObj.SafeRelease(item, true)</c>).
    /// </summary>
    public static class ComObj
    {
        /// <summary>
        /// Returns the remaining reference count, or -1 for null or on failure (see ComObj&lt;T&gt;.SafeRelease).
        /// </summary>
        public static int SafeRelease(this object obj, bool garbageCollect = true)
        {
            return ComObj<object>.SafeRelease(obj, garbageCollect);
        }
    }
}
