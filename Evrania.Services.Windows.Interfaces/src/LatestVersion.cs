/*
 * Carries details of the newest available release and how far its download has got, as a
 * serializable contract. The version is held as text, so it crosses the wire as a plain string.
 */
using System.Runtime.Serialization;

namespace Evrania.Services.Windows.Interfaces.Data
{
    [DataContract]
    public class LatestVersion
    {
        [DataMember]
        public string Version { get; set; }

        [DataMember]
        public System.DateTime ReleaseDate { get; set; }

        [DataMember]
        public string ReleaseNotesUrl { get; set; }

        [DataMember]
        public bool IsDownloaded { get; set; }

        [DataMember]
        public int DownloadProgress { get; set; }

        [DataMember]
        public string InboxNotificationBody { get; set; }

        public LatestVersion()
        {
            // empty constructor is needed for serialization/deserialization
        }

        public LatestVersion(System.Version v, System.DateTime releaseDate, string releaseNotesUrl, bool isDownloaded, int downloadProgress, string inboxNotificationBody)
        {
            // v must not be null, because ToString is called on it. For example, new Version(2, 5,
            // 1) is stored as "2.5.1".
            Version = v.ToString();
            ReleaseDate = releaseDate;
            ReleaseNotesUrl = releaseNotesUrl;
            IsDownloaded = isDownloaded;
            DownloadProgress = downloadProgress;
            InboxNotificationBody = inboxNotificationBody;
        }
    }
}
