/*
 * Describes one file handed to large file send: its stored name, the name shown to recipients, a
 * hash, its size and whether it is removed after sending. IsEmbedded checks the attachment's
 * content id against an HTML body, and GetUniqueTempFilename makes a fresh temp folder to hold a
 * copy of the file. Equality and hashing treat two records with the same name, display name, hash,
 * size and delete flag as the same file.
 */
namespace Evrania.Services.Windows.Interfaces.Data.LargeFileSend {
  using System;
  using System.IO;
  using System.Runtime.Serialization;

  [DataContract]
  public class LargeFileAttachmentInfo {
    /// <summary>
    /// Name of the subfolder under the system temp path in which GetUniqueTempFilename creates its
    /// folders.
    /// </summary>
    public const string LfsFolder = "EvraniaLFS";

    public LargeFileAttachmentInfo() {
    }

    [DataMember]
    public string LargeFileName { get; set; }

    [DataMember]
    public string DisplayName { get; set; }

    [DataMember]
    public string Hash { get; set; }

    [DataMember]
    public long Size { get; set; }

    [DataMember]
    public bool DeleteAfterSend { get; set; }

    [DataMember]
    public string ContentId { get; set; }

    /// <summary>
    /// Requires non-empty names and a size of zero or more; the hash is not checked.
    /// </summary>
    public LargeFileAttachmentInfo(string largeFileName, string displayName, bool deleteAfterSend, string hash, long size) {
      if (string.IsNullOrEmpty(largeFileName)) {
        throw new ArgumentException("largeFileName cannot be empty");
      }

      if (string.IsNullOrEmpty(displayName)) {
        throw new ArgumentException("displayName cannot be empty");
      }

      if (size < 0) {
        throw new ArgumentOutOfRangeException("size", size, "size must be > 0");
      }

      this.LargeFileName = largeFileName;
      this.DisplayName = displayName;
      this.DeleteAfterSend = deleteAfterSend;
      this.Hash = hash;
      this.Size = size;
    }

    /// <summary>
    /// Check whether the file is embedded in the HTML version of the email body.
    /// </summary>
    /// <param name="htmlBody">The HTML body to compare against.</param>
    /// <returns>True if the file is embedded within the HTML body provided.</returns>
    public bool IsEmbedded(string htmlBody) {
      if (!string.IsNullOrWhiteSpace(this.ContentId) && !string.IsNullOrWhiteSpace(htmlBody)) {
        // Strips any angle brackets around the id, so "<img1@host>" becomes "img1@host" and the
        // matcher becomes src="cid:img1@host".
        string shortCid = this.ContentId.Trim(new[] { '<', '>' });
        string matcher = string.Format("src=\"cid:{0}\"", shortCid);

        // The search ignores case but is otherwise literal: the attribute must use double quotes
        // and have no spaces around the equals sign to match.
        return htmlBody.IndexOf(matcher, StringComparison.InvariantCultureIgnoreCase) != -1;
      }

      // An empty or whitespace content id or body counts as not embedded.
      return false;
    }

    public static string GetUniqueTempFilename(string sourceFilename, string displayName = null) {
      string tempPath = Path.Combine(Path.GetTempPath(), LfsFolder);
      string tempFolder = Path.Combine(tempPath, Path.GetRandomFileName());

      // Creates both the shared subfolder and the random folder if they are missing, so each call
      // leaves a new empty directory on disk.
      Directory.CreateDirectory(tempFolder);

      // A display name, when given, wins over the source name. Path.GetFileName keeps only the
      // last segment, so "docs\report.pdf" yields "report.pdf".
      return Path.Combine(tempFolder, Path.GetFileName(displayName ?? sourceFilename));
    }

    public override bool Equals(object obj) {
      var info = obj as LargeFileAttachmentInfo;

      if (info == null) {
        return false;
      }

      // ContentId is not compared, so two records that differ only in content id are equal.
      return info.DeleteAfterSend == this.DeleteAfterSend && info.DisplayName == this.DisplayName && info.Hash == this.Hash && info.LargeFileName == this.LargeFileName && info.Size == this.Size;
    }

    public override int GetHashCode() {
      // Uses only fields that Equals also compares, so equal records get equal hashes; any record
      // with size 0 hashes to 0.
      return this.LargeFileName.GetHashCode() * this.Size.GetHashCode();
    }

    public override string ToString() {
      return string.Format("Filename = {0}, DisplayName = {1}, Size = {2}, DeleteAfterSend = {3}, Hash = {4}", this.LargeFileName, this.DisplayName, this.Size, this.DeleteAfterSend, this.Hash);
    }
  }
}
