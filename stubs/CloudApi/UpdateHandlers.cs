// Stand-in for the update feed (the auto-update manifest and the installers it names), for running and testing the client here.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace CloudApi
{
    /// <summary>
    /// The update feed: GET /update/descriptor/latest/ answers the manifest of the installers the
    /// store holds (evrania-update/updates/update entries as 029's auto-update entry writes them),
    /// each entry's download pointing at GET /update/download/{file-name} on this server.
    /// </summary>
    internal static class UpdateHandlers
    {
        public static void Register(CloudApiServer s)
        {
            s.Add("GET", "/update/descriptor/latest", Manifest);
            s.Add("GET", "/update/download/{fileName}", Download);
        }

        /// <summary>
        /// Reads a folder of auto-update entries as 029 writes them (*.xml, beside the installers
        /// they name by product-file/@file-name) into the store's updates.
        /// </summary>
        public static void Load(CloudStore store, string folder)
        {
            foreach (var file in Directory.GetFiles(folder, "*.xml"))
            {
                var root = XDocument.Load(file).Root;
                if (root == null || root.Name.LocalName != "evrania-update")
                {
                    continue;
                }

                foreach (var entry in root.Elements("updates").Elements("update"))
                {
                    var key = entry.Element("product-key");
                    var fileName = Path.GetFileName((string)entry.Element("product-file")?.Attribute("file-name") ?? string.Empty);
                    store.Updates.Add(new CloudUpdate
                    {
                        FileName = fileName,
                        Content = File.ReadAllBytes(Path.Combine(folder, fileName)),
                        ProductCode = (string)key?.Attribute("product-code"),
                        Version = (string)key?.Attribute("version"),
                        Bitness = (string)key?.Attribute("bitness") ?? "ANY",
                        Language = (string)key?.Attribute("language"),
                        Date = (DateTime?)entry.Attribute("date") ?? File.GetLastWriteTimeUtc(file),
                        Notes = (string)entry.Attribute("notes")
                    });
                }
            }
        }

        private static Reply Manifest(Call c)
        {
            var buffer = new MemoryStream();
            using (var writer = XmlWriter.Create(buffer, new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true }))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("evrania-update");
                writer.WriteStartElement("updates");
                foreach (var update in c.Store.Updates)
                {
                    writer.WriteStartElement("update");
                    if (!string.IsNullOrEmpty(update.Notes))
                    {
                        writer.WriteAttributeString("notes", update.Notes);
                    }

                    writer.WriteAttributeString("date", XmlConvert.ToString(update.Date, XmlDateTimeSerializationMode.Local));

                    writer.WriteStartElement("product-key");
                    writer.WriteAttributeString("product-code", update.ProductCode);
                    writer.WriteAttributeString("version", update.Version);
                    writer.WriteAttributeString("bitness", update.Bitness);
                    writer.WriteAttributeString("language", update.Language);
                    writer.WriteEndElement();

                    writer.WriteStartElement("product-file");
                    writer.WriteAttributeString("file-name", update.FileName);
                    writer.WriteAttributeString("file-size", update.Content.Length.ToString(CultureInfo.InvariantCulture));
                    using (var md5 = MD5.Create())
                    {
                        writer.WriteAttributeString("file-hash", string.Concat(md5.ComputeHash(update.Content).Select(b => b.ToString("X2"))));
                    }

                    writer.WriteEndElement();

                    writer.WriteStartElement("download");
                    writer.WriteAttributeString("url", c.Server.BaseUri.AbsoluteUri + "update/download/" + Uri.EscapeDataString(update.FileName));
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }

            c.Server.Say("Update manifest sent: {0}", string.Join(", ", c.Store.Updates.Select(u => u.FileName + " " + u.Version)));
            return Reply.Raw(buffer.ToArray(), "text/xml; charset=utf-8");
        }

        private static Reply Download(Call c)
        {
            var update = c.Store.Updates.FirstOrDefault(u => string.Equals(u.FileName, c["fileName"], StringComparison.OrdinalIgnoreCase))
                         ?? throw new ApiException(404, "err_not_found", "0404 No such installer: " + c["fileName"]);
            c.Server.Say("Installer {0} sent ({1} bytes)", update.FileName, update.Content.Length);
            return Reply.Raw(update.Content, "application/octet-stream");
        }
    }
}
