/*
 * Maps each MuseAttachmentType to its localized display label from Resources.
 */
using Evrania.Services.Outlook.Assets;

namespace Evrania.Services.Outlook.Extension.ArchiveSearch.Muse
{
	public sealed class MuseAttachmentTypeStrings
	{
		public static string GetString(MuseAttachmentType attachmentType)
		{
			switch (attachmentType)
			{
				case MuseAttachmentType.None:
					return Resources.None;
				case MuseAttachmentType.Any:
					return Resources.AnyAttachments;
				case MuseAttachmentType.Documents:
					return Resources.Documents;
				case MuseAttachmentType.Spreadsheets:
					return Resources.Spreadsheets;
				case MuseAttachmentType.Presentations:
					return Resources.Presentations;
				case MuseAttachmentType.Text:
					return Resources.TextFiles;
				case MuseAttachmentType.Images:
					return Resources.ImagesPhotos;
				case MuseAttachmentType.Media:
					return Resources.SoundVideo;
				case MuseAttachmentType.Zips:
					return Resources.CompressedFiles;
				case MuseAttachmentType.Optional:
					return Resources.Optional;
				// Values outside the listed members, such as an integer cast to the enum, also get
				// the Optional label instead of throwing.
				default:
					return Resources.Optional;
			}
		}
	}
}
