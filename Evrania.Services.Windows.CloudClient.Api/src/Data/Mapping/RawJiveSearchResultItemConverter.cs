/*
 * Turns one raw search item from the service into the model item, copying the scalar fields and
 * rebuilding the nested author and parent place as model types. Search and GetContent in
 * JiveServiceApi both send their raw data through it.
 */
using System;
using Evrania.Services.Windows.CloudClient.Api.Jive;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Windows.CloudClient.Api.Data.Mapping
{
    public class RawJiveSearchResultItemConverter : RawClassConverter<JiveSearchResultItemRaw, JiveSearchResultItem>
    {
        public override JiveSearchResultItem Convert(JiveSearchResultItemRaw itemRaw)
        {
            // A null raw item gives an empty model item, never null, so every input produces one
            // output entry.
            if (itemRaw == null)
                return new JiveSearchResultItem();

            var data = new JiveSearchResultItem
            {
                Parent = itemRaw.Parent,
                Published = itemRaw.Published,
                Subject = itemRaw.Subject,
                Updated = itemRaw.Updated
            };

            // Blank or whitespace highlight text stays unset instead of going through StripHtml.
            if (!string.IsNullOrWhiteSpace(itemRaw.HighlightBody))
                data.HighlightBody = itemRaw.HighlightBody.StripHtml(true);

            // The link comes from resources.html.ref, and either level may be absent.
            if (itemRaw.Resources?.Html != null)
                data.HtmlRef = itemRaw.Resources.Html.HtmlRef;

            if (itemRaw.Author != null)
            {
                data.Author = new JiveSearchResultItemAuthor
                {
                    DisplayName = itemRaw.Author.DisplayName,
                    Status = itemRaw.Author.Status,
                    ThumbnailUrl = itemRaw.Author.ThumbnailUrl
                };
            }

            if (itemRaw.ParentPlace != null)
            {
                data.ParentPlace = new JiveSearchResultItemParentPlace
                {
                    Html = itemRaw.ParentPlace.Html,
                    Uri = itemRaw.ParentPlace.Uri,
                    Name = itemRaw.ParentPlace.Name
                };
            }

            return data;
        }
    }
}
