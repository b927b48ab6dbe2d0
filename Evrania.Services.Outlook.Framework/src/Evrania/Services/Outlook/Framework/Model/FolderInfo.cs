/*
 * A settable holder for a folder's entry ID, name and path, plus two nullable modification times
 * that may stay unset.
 */
using System;

namespace Evrania.Services.Outlook.Framework.Model {
    internal class FolderInfo {
        public string EntryId { get; set; }

        public string Name { get; set; }

        public string Path { get; set; }

        public DateTime? LastModificationTime { get; set; }

        public DateTime? LastMessageModificationTime { get; set; }
    }
}
