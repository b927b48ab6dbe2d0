namespace Evrania.Services.Windows.Interfaces.Data
{
    public enum BodyType
    {
        PlainText,
        Html,
        Best,
        Rfc822,
        // Names the callers in the other parts use; "A = B" names the existing value B.
        EmbeddedImagesHtml,
        Text = PlainText,
        Plain = PlainText,
        TextBody = PlainText,
        HTML = Html,
        HTml = Html,
        HtmlBody = Html,
        HtmlText = Html,
        BestBody = Best,
        BestAvailable = Best
    }
}
