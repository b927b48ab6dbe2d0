using System.Collections.Generic;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Windows.Model
{
    /// <summary>
    /// Interface implemented to read and administer junk email.
    /// </summary>
    public interface IJunkEmailRepository
    {
		/// <summary>
		/// Gets all WhiteList items within a account using a given authorization token.
		/// </summary>
		/// <param name="accountAddress">Email address of an object (user)</param>
        /// <param name="blockTypesFilter">Optional BlockTypes filter.</param>
		/// <returns>A collection of WhiteList items.</returns>
        IEnumerable<ManagedSource> GetAllWhiteList(string accountAddress, BlockType[] blockTypesFilter);

		/// <summary>
		/// Adds the WhiteList items to the existing list.
		/// </summary>
		/// <param name="accountAddress">Email address of an object (user)</param>
		/// <param name="entries">A collection of WhiteList items to be added.</param>
		/// <returns>A collection of added WhiteList items.</returns>
        IEnumerable<ManagedSource> AddWhiteListEntries(string accountAddress, IEnumerable<ManagedSource> entries);

		/// <summary>
		/// Adds WhiteList item to the existing list.
		/// </summary>
		/// <param name="accountAddress">Email address of an object (user)</param>
		/// <param name="entry">A WhiteList item to be added.</param>
		/// <returns>A added WhiteList item.</returns>
        ManagedSource AddWhiteListEntry(string accountAddress, ManagedSource entry);

		/// <summary>
		/// Removes WhiteList items from the authorized list.
		/// </summary>
		/// <param name="accountAddress">Email address of an object (user)</param>
        /// <param name="entryIds">A collection of WhiteList identifiers.</param>
		void DeleteWhiteListEntries(string accountAddress, IEnumerable<string> entryIds);

		/// <summary>
		/// Removes a WhiteList item from the authorized list.
		/// </summary>
		/// <param name="accountAddress">Email address of an object (user)</param>
		/// <param name="entryId">A WhiteList item identifier to be removed.</param>
		void DeleteWhiteListEntry(string accountAddress, string entryId);
    }
}
