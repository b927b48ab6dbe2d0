/*
 * Inserts a header generator's output into an HTML string at the index HtmlUtils.FindTagIndex
 * gives for the body tag, and returns the changed string.
 */
using System;
using System.Linq;
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Logging;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.Extension.HeaderProvider
{
    public sealed class HtmlHeaderProvider : IHtmlHeaderProvider<string, string>
    {
        private readonly ILog _log = Log.Default.GetLogger<HtmlHeaderProvider>();        

        private const string BodyStartTag = "<body";

        string IHtmlHeaderProvider<string, string>.SetHeaders(string htmlDocument, IMailHeaderGenerator headers)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(htmlDocument))
                {
                    return htmlDocument;
                }

                var cssHeaders = headers as CssMailHeaderGenerator;
                // Plain-text bodies get a minimal html/head/body wrapper, so a body tag exists for
                // the insertion.
                if (cssHeaders?.MailMessage?.BodyTypes?.Any(bt => bt == BodyType.Plain) == true)
                {
                    htmlDocument = $"<html><head/><body>{htmlDocument}</body></html>";
                }

                var bodyIndex = HtmlUtils.FindTagIndex(htmlDocument, BodyStartTag);
                // When no body tag is found, the document comes back without a header.
                if (bodyIndex >= 0)
                {
                    var optionalCss = headers.Generate();
                    htmlDocument = htmlDocument.Insert(bodyIndex, optionalCss);
                }
            }
            catch (Exception exn)
            {
                // On failure the document is returned as far as it was changed: possibly wrapped,
                // but without the header.
                if (_log.IsErrorEnabled) _log.Error("Failed to set email header. {0}", exn.Message);
            }

            return htmlDocument;
        }
    }
}
