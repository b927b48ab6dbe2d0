namespace Evrania.Services.Outlook.Extension.ArchiveSearch.Muse
{
    /// <summary>
    /// A query read out of a saved query of type <typeparamref name="T"/>; each subtype fills the values from its own
    /// format in <see cref="Extract"/>.
    /// </summary>
    public abstract class QueryExtractorBase<T> : SearchesBase
    {
        protected abstract void Extract(T query);
    }
}
