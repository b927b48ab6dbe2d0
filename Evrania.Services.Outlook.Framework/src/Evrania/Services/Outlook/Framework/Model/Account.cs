/*
 * A mutable pair holding an account's entry ID and name, both set by the constructor.
 */
namespace Evrania.Services.Outlook.Framework.Model {
    public class Account {
        public string EntryId { get; set; }
        public string Name { get; set; }

        public Account(string entryId, string name) {
            EntryId = entryId;
            Name = name;
        }
    }
}
