/*
 * Parameters for a contact search: the text, the address list, and the sort field and direction.
 * Constructors with fewer arguments chain to the default one, which fills "gal", "name", "asc" and
 * empty text, and then overwrite only the values they are given.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    public class ContactQuery
    {
        [DataMember]
        public string SearchText { get; set; }

        [DataMember]
        public string AddressList { get; set; }

        [DataMember]
        public string SortOn { get; set; }

        [DataMember]
        public string SortBy { get; set; }

        public ContactQuery()
        {
            AddressList = "gal";
            SortBy = "asc";
            SortOn = "name";
            SearchText = string.Empty;
        }

        public ContactQuery(string searchText)
            : this()
        {
            SearchText = searchText;
        }

        /// <summary>
        /// The second argument is the sort direction, while SortOn keeps its "name" default.
        /// </summary>
        public ContactQuery(string searchText, string sortBy)
            : this()
        {
            SearchText = searchText;
            SortBy = sortBy;
        }

        public ContactQuery(string searchText, string sortOn, string sortBy)
            : this()
        {
            SearchText = searchText;
            SortOn = sortOn;
            SortBy = sortBy;
        }

        /// <summary>
        /// Does not chain to the default constructor, so every field comes only from the arguments,
        /// and a null passed in stays null.
        /// </summary>
        public ContactQuery(string searchText, string addressList, string sortOn, string sortBy)
        {
            SearchText = searchText;
            AddressList = addressList;
            SortOn = sortOn;
            SortBy = sortBy;
        }

        public override string ToString()
        {
            return string.Format("Contact Query: SearchText={0} AddressList={1} SortOn={2} SortBy={3}", SearchText, AddressList, SortOn, SortBy);
        }
    }
}
