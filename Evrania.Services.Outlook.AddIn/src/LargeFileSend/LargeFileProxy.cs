/*
 * Measures Outlook attachments and local files against configured size thresholds, and records a
 * large file's details in a small XML backing file. GetAttachmentSize saves the attachment to a
 * temp file and passes the path to the filename overload of GetFileSize, which reads the length
 * and hands it to the numeric overload; a server setting can then promote the result to Large. A
 * proxy built from a file path holds a LargeFileAttachmentInfo. CreateBackingFile writes that
 * info, wrapped in a header element, into the temp folder, and Load reads such a file back.
 * IsBackingFile recognises these files by extension and, optionally, by the header. All size
 * decisions read the static Config, which is loaded once in the static constructor.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

using Microsoft.Office.Interop.Outlook;
using Evrania.Logging;
using Evrania.Services.Outlook.AddIn.Exceptions;
using Evrania.Services.Outlook.Extension.Capabilities;
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;

namespace Evrania.Services.Outlook.AddIn.LargeFileSend
{
    public class LargeFileProxy : ILargeFileProxy
    {
        private static ILog _log;
        private const bool UseTempFileOptimisations = false;
        /// <summary>
        /// Root element that wraps the serialized info in every backing file; Save writes it, and
        /// Load and IsBackingFile expect it first.
        /// </summary>
        private const string BackingFileHeaderElement = "EvraniaLFS";

        static LargeFileProxy()
        {
            _log = Log.Default.GetLogger<LargeFileMailItem>();
            // Shared by every size check; because the setter is public, replacing Config changes
            // all later classifications.
            Config = LargeFileShareSettings.Current;
        }


        public enum FileSize
        {
            /// <summary>
            /// Undetermined/Unset
            /// </summary>
            Unknown = 0,

            /// <summary>
            /// The file is less than the attachment threshold, or Large file share is disabled by policy
            /// </summary>
            Normal,

            /// <summary>
            /// The file is over the attachment threshold
            /// </summary>
            Large,

            /// <summary>
            /// The file and previous files exceed the total mail size limit
            /// </summary>
            ExceedsLimit,

            /// <summary>
            /// The file is a 0 byte file
            /// </summary>
            ZeroByte
        }


        /// <summary>
        /// Left null by the parameterless constructor until Load fills it; CreateBackingFile needs
        /// it set.
        /// </summary>
        public LargeFileAttachmentInfo Info { get; set; }

        public static LargeFileShareSettings Config { get; set; }

        /// <summary>
        /// Retrieves the file name associated with the attachment using the documented object model
        /// method: MailItem.Attachments.Item(n).GetTemporaryFilePath()
        /// </summary>
        /// <param name="att"></param>
        /// <returns></returns>
        private static string TryGetFilenameViaObjectModel(Attachment att)
        {
            try
            {
                // Late binding resolves GetTemporaryFilePath on the COM object at run time; if the
                // method cannot be bound, an exception is thrown and caught below.
                dynamic att2 = att; // Required to invoke the method that doesn't exist in Interop.Outlook.dll

                string tempFilename = att2.GetTemporaryFilePath();

                if (!string.IsNullOrWhiteSpace(tempFilename))
                {
                    return tempFilename;
                }
            }
            catch (Exception)
            {
                // We don't really care why it failed, we'll just need to do something different instead, but this works better sometimes
            }

            return null;
        }

        /// <summary>
        /// Retrieves the file name associated with the attachment using the registry to determine the 
        /// users OutlookSecureTempFolder
        /// </summary>
        /// <param name="att"></param>
        /// <returns></returns>
        private static string TryGetFilenameViaRegistry(Attachment att)
        {
            try
            {
                // The profile's version is formatted with one decimal place to build the key name,
                // so a version of 16 becomes "16.0".
                float outlookVersion = Convert.ToSingle(AddInApplication.Instance.Profile.OutlookVersion);

                string secureTempRegKey = string.Format(@"SOFTWARE\Microsoft\Office\{0}\Outlook\Security", outlookVersion.ToString("F1"));
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(secureTempRegKey, false);

                if (key != null)
                {
                    object folderValue = key.GetValue("OutlookSecureTempFolder");
                    string secureTempFolder = folderValue as string;
                    if (secureTempFolder != null)
                    {
                        // The attachment's file name is only joined to the folder; whether that
                        // file exists is not checked here.
                        return Path.Combine(secureTempFolder, att.FileName);
                    }
                }
            }
            catch (Exception e)
            {
                if (_log.IsErrorEnabled)
                {
                    _log.Error("TryGetFilenameViaRegistry - Getting attachment path failed ", e);
                }
            }

            return null;
        }

        public static string TryGetOutlookSecureTempFilename(Attachment att)
        {
            return string.Empty;
        }

        /// <summary>
        /// Determine the size of the file identified as this attachment by saving or locating it in the 
        /// temp folder and then retrieving the size.  Additional paramters are included to test other 
        /// attributes that determine the <see cref="FileSize"/>
        /// </summary>
        /// <param name="att"></param>
        /// <param name="messageSize"></param>
        /// <param name="isLfsEmail"></param>
        /// <param name="tempPath"></param>
        /// <returns></returns>
        public static FileSize GetAttachmentSize(Attachment att, long messageSize, bool isLfsEmail, out string tempPath)
        {
            try
            {
                // Pull the outlook secure temp file if it exists
                string filename = TryGetOutlookSecureTempFilename(att);

                // Save the file if it doesn't exist (the secure file is just a layer on top of the temp file)
                if (!File.Exists(filename))
                {
                    filename = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                    att.SaveAsFile(filename);
                }
                

                tempPath = filename;

                // The size limit is not forced here, and messageSizeIncludesNewFile is true, so
                // the file length is not added to messageSize a second time.
                FileSize result = GetFileSize(tempPath, ref messageSize, false, isLfsEmail, true);

                // A missing setting counts as "false". A value that bool.Parse rejects throws, and
                // the catch below turns that into Unknown.
                string allAttachmentsStringValue = ServiceAgent.Instance.GetSetting(KnownSetting.LargeFileSendAllAttachments.Name, null) ?? "false";

                // Set all attachments to large file if all are large setting is true
                if (result == FileSize.Normal && bool.Parse(allAttachmentsStringValue))
                {
                    result = FileSize.Large;
                }

                return result;
            }
            catch (Exception e)
            {
                _log.Error($"LargeFileProxy::GetFileSize failed for attachment: {att.DisplayName}", e);
                // The out parameter must be assigned on every path; callers get an empty path
                // together with Unknown.
                tempPath = string.Empty;
                return FileSize.Unknown;
            }
        }

        public static FileSize GetFileSize(long fileSize, long currentMessageSize, bool checkLimit, bool checkThreshold, bool messageSizeIncludesNewFile = false)
        {
            // Zero or negative lengths short-circuit before any total is computed, so ZeroByte
            // takes priority over every other category.
            if (fileSize <= 0)
            {
                return FileSize.ZeroByte;
            }

            // Example: a 3 MB file and a 5 MB current message give a running total of 8 MB, unless
            // the message size already includes the file, in which case the total stays 5 MB.
            long runningTotal = messageSizeIncludesNewFile ? currentMessageSize : currentMessageSize + fileSize;

            // The limit is tested before the threshold, so a total over both reports ExceedsLimit
            // rather than Large.
            if (checkLimit)
            {
                if (runningTotal > Config.SizeLimitMb * 1024 * 1024)
                    return FileSize.ExceedsLimit;
            }

            if (checkThreshold)
            {
                // With a 5 MB threshold, the 8 MB total above exceeds 5 × 1024 × 1024 bytes and
                // returns Large.
                if (runningTotal > Config.SizeThresholdMb * 1024 * 1024)
                    return FileSize.Large;
            }

            return FileSize.Normal;
        }

        public static FileSize GetFileSize(string filename, ref long messageSize, bool checkSizeLimit,
            bool isLfsEmail, bool messageSizeIncludesNewFile = false)
        {
            // FileInfo.Length throws if the file does not exist, and that exception reaches the
            // caller.
            FileInfo file = new FileInfo(filename);
            // A zero threshold turns off the Large category. The limit is still checked whenever
            // the mail is already a large-file mail or the caller asks for it.
            bool checkThreshold = (Config.SizeThresholdMb != 0);
            bool checkLimit = (isLfsEmail | checkThreshold | checkSizeLimit);
            FileSize result = GetFileSize(file.Length, messageSize, checkLimit, checkThreshold, messageSizeIncludesNewFile);

            // Only files that fit are added to the caller's running total, so a rejected file does
            // not push later files over the limit.
            if (result != FileSize.ExceedsLimit)
            {
                if (!messageSizeIncludesNewFile)
                {
                    messageSize += file.Length;
                }
            }

            if (_log.IsDebugEnabled)
            {
                _log.Debug("LFS: GetFileSize, Attachment {0}, Size = {1} (total = {2})", filename, file.Length.ToString(), messageSize.ToString());
            }

            return result;
        }

        public static string BackingFileExtension => ".lfs";

        public static bool IsBackingFile(string fileName, bool checkForHeaderElement = false)
        {
            // The extension is compared case-insensitively, so ".LFS" also matches.
            if (string.Compare(FileUtils.GetSafeFilenameExtension(fileName), BackingFileExtension, StringComparison.OrdinalIgnoreCase) != 0)
            {
                return false;
            }

            if (!checkForHeaderElement)
            {
                return true;
            }

            try
            {
                // Reading the first element is enough to confirm the header; any read or parse
                // failure is treated as not a backing file.
                using (XmlReader reader = XmlReader.Create(fileName))
                {
                    reader.ReadStartElement(BackingFileHeaderElement);
                    reader.Close();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        public static string GetFilenameWithoutLfsExtension(string backingFilename)
        {
            // "report.pdf.lfs" becomes "report.pdf" and a non-backing path like "C:\x\report.pdf"
            // becomes "report.pdf"; either way the directory is dropped.
            return IsBackingFile(backingFilename) ? Path.GetFileNameWithoutExtension(backingFilename) : Path.GetFileName(backingFilename);
        }

        protected void GetFileInfo(string largeFileName, out long fileSize, out string sha526Hash)
        {
            FileInfo f = new FileInfo(largeFileName);

            fileSize = f.Length;
            sha526Hash = string.Empty;
        }

        public LargeFileProxy()
        {
            
        }

        public LargeFileProxy(string largeFileName, bool deleteAfterSend = false)
        {
            long fileSize = 0;
            string sha256Hash;

            this.GetFileInfo(largeFileName, out fileSize, out sha256Hash);

            // The constructor refuses empty files, so every proxy made from a path carries a
            // positive size in Info.
            if (fileSize <= 0) 
            {
                if (_log.IsDebugEnabled)
                {
                    _log.Debug("LFS: LargeFileProxy, zero byte file detected.  Filename = {0}", largeFileName);
                }

                throw new AddinZeroByteFileException(Path.GetFileName(largeFileName));
            }

            // Info stores the full path and the bare file name separately; the bare name is what
            // CreateBackingFile later uses as DisplayName.
            this.Info = new LargeFileAttachmentInfo(largeFileName, Path.GetFileName(largeFileName), deleteAfterSend, sha256Hash, fileSize);
        }

        private void Save(string backingFile)
        {
            string actualFile = backingFile;
            XmlWriterSettings settings = new XmlWriterSettings
            {
                OmitXmlDeclaration = true,
                ConformanceLevel = ConformanceLevel.Fragment,
                Indent = true
            };

            using (XmlWriter writer = XmlWriter.Create(actualFile, settings))
            {
                // Start Xml
                writer.WriteStartElement(BackingFileHeaderElement);

                // Mapping the empty prefix to the empty namespace stops the serializer from adding
                // its default xmlns attributes.
                XmlSerializerNamespaces nameSpaces = new XmlSerializerNamespaces(new[] {
                    new XmlQualifiedName("", "")
                });

                // Serialize the Info object
                XmlSerializer serializer = new XmlSerializer(typeof(LargeFileAttachmentInfo));
                serializer.Serialize(writer, Info, nameSpaces);

                writer.WriteEndElement();

                writer.Flush();
                writer.Close();
            }
        }

        public static ILargeFileProxy Load(string backingFile)
        {
            LargeFileProxy proxy = new LargeFileProxy();

            using (XmlReader reader = XmlReader.Create(backingFile))
            {

                // The wrapper is consumed in the same order Save wrote it: header start,
                // serialized info, then header end.
                reader.ReadStartElement(BackingFileHeaderElement);

                XmlSerializerNamespaces nameSpaces = new XmlSerializerNamespaces(new[] {
                    new XmlQualifiedName("", "")
                });

                XmlSerializer serializer = new XmlSerializer(typeof(LargeFileAttachmentInfo));
                proxy.Info = (LargeFileAttachmentInfo)serializer.Deserialize(reader);

                reader.ReadEndElement();
                reader.Close();
            }

            return proxy;
        }
        
        public string CreateBackingFile()
        {
            string output;

            // The file is named after DisplayName, so "report.pdf" yields "report.pdf.lfs" in the
            // temp folder, and a second proxy with the same name overwrites it.
            output = Path.Combine(Path.GetTempPath(), Info.DisplayName + BackingFileExtension);

            Save(output);

            return output;
        }
    }
}
