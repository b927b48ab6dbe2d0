/*
 * Adds the print header to a live WinForms HtmlDocument. The Css constant goes in as a new
 * stylesheet, and the generated header HTML goes in as a div at the start of the body. The
 * document is changed in place, and the method returns an empty string on every path.
 */
using System;
using System.Windows.Forms;
using Evrania.Logging;

namespace Evrania.Services.Outlook.Extension.HeaderProvider
{
    public sealed class WebBrowserHeaderProvider : IHtmlHeaderProvider<HtmlDocument, string>
    {
        private readonly ILog _log = Log.Default.GetLogger<WebBrowserHeaderProvider>();

        string IHtmlHeaderProvider<HtmlDocument, string>.SetHeaders(HtmlDocument document, IMailHeaderGenerator headers)
        {
            try
            {
                if (document == null || document.Body == null)
                {
                    if (_log.IsErrorEnabled) _log.Error("Null document or <body> element.");
                    return string.Empty;
                }

                dynamic domDocument = document.DomDocument;
                
                // createStyleSheet is reached through the COM DOM by dynamic binding. Each call
                // adds another stylesheet and another header div.
                dynamic stylesheet = domDocument.createStyleSheet("", 0);
                stylesheet.cssText = CssMailHeaderGenerator.Css;
                
                var divElement = document.CreateElement("div");
                if (divElement == null)
                {
                    if (_log.IsErrorEnabled) _log.Error("Failed to create <div> element.");
                    return string.Empty;
                }

                divElement.InnerHtml = headers.Generate();
                // AfterBegin makes the div the body's first child, above the message content.
                document.Body.InsertAdjacentElement(HtmlElementInsertionOrientation.AfterBegin, divElement);
            }
            catch (Exception exn)
            {
                if (_log.IsErrorEnabled) _log.Error("Failed to set email header. ", exn);
            }

            return string.Empty;
        }
    }
}
