/*
 * Wraps a sequence of favourites for transfer together with its count; the constructor fixes both,
 * and the private setters keep them from being changed afterwards.
 */
namespace Evrania.Services.Windows.Interfaces.Data.ArchiveFolders {
  using System.Collections.Generic;
  using System.Linq;
  using System.Runtime.Serialization;

  [DataContractAttribute]
  public class ArchiveFoldersFavouriteResult {
    public ArchiveFoldersFavouriteResult(
        IEnumerable<ArchiveFoldersFavourite> favourites) {
      // The sequence is materialised once so the count and later readers see the same items. An
      // input that is already a list is kept as the same object, so later changes to it show in
      // Favourites while TotalCount stays as counted here.
      if (favourites != null) {
        var backedFavourites = favourites as IList<ArchiveFoldersFavourite> ?? favourites.ToList();
        this.Favourites = backedFavourites;
        this.TotalCount = backedFavourites.Count();
      } else {
        // A null input gives null Favourites with TotalCount 0, not an empty sequence.
        this.Favourites = null;
        this.TotalCount = 0;
      }
    }

    [DataMemberAttribute]
    public long TotalCount {
      get;
      private set;
    }

    [DataMemberAttribute]
    public IEnumerable<ArchiveFoldersFavourite> Favourites {
      get;
      private set;
    }
  }
}
