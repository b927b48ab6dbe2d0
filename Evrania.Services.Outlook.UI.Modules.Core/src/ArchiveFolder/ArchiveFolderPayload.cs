/*
 * Carries an archive-folder preselection between views, either a single folder path or a set of
 * favourites. It can be built from a raw path, a favourite, a folder model or a navigation
 * parameter dictionary.
 */
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Windows.Interfaces.Data.ArchiveFolders;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Evrania.Services.Outlook.UI.Modules.Core.ArchiveFolder
{
	public class ArchiveFolderPayload
	{
		public string FolderInfo;
		public IEnumerable<ArchiveFoldersFavourite> Favourites;
		/// <summary>
		/// A non-blank FolderInfo means a favourite path is preselected; otherwise the default
		/// folder is, so the two flags are always opposite.
		/// </summary>
		public bool IsFavouritePreSelection => !string.IsNullOrWhiteSpace(FolderInfo);
		public bool IsDefaultFolderPreSelection => !IsFavouritePreSelection;
		public bool IgnoreDefaultFolderPreSelection { get; set; }
		public bool HasFavourites => Favourites?.Any() == true;

		public ArchiveFolderPayload() { }
		public ArchiveFolderPayload(string folderInfo) { FolderInfo = folderInfo; }
		/// <summary>
		/// FolderInfo is set to empty first, so a favourites-only payload still reports
		/// default-folder preselection.
		/// </summary>
		public ArchiveFolderPayload(IEnumerable<ArchiveFoldersFavourite> favourites) : this(string.Empty) { Favourites = favourites; }
		public ArchiveFolderPayload(ArchiveFoldersFavourite favouriteFolder) : this(favouriteFolder?.FolderPath ?? string.Empty) { }
		public ArchiveFolderPayload(ArchiveFolderModel archiveFolder) : this(archiveFolder?.FullPath ?? string.Empty) { }
		/// <summary>
		/// Only the "FolderInfo" key is read; a null dictionary or missing key leaves FolderInfo
		/// null.
		/// </summary>
		public ArchiveFolderPayload(IDictionary navParams)
		{
			if (navParams?.Contains("FolderInfo") == true)
			{
				FolderInfo = navParams["FolderInfo"].ToString();
			}
		}
	}
}
