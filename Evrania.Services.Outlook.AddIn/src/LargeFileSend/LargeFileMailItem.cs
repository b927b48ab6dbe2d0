/*
 * Wraps an Outlook MailItem in a SafeMailItem and exposes its subject, body, recipients and
 * attachments for large-file sending, where a big attachment travels as a small backing file that
 * LargeFileProxy can recognise and load. Instance methods turn ordinary attachments into backing
 * files, read backing files back into LargeFileAttachmentInfo records cached in _lfsAttachments,
 * and add new attachments; any change to the attachment set clears that cache so the next read
 * rebuilds it. Static helpers open a short-lived SafeMailItem on a given MailItem to classify or
 * remove backing-file attachments, test for inline-only attachments and total attachment sizes.
 * The constructor saves an unsaved item before any other member runs.
 */
using Evrania.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Services.Outlook.Framework;
using Evrania.Services.Outlook.Framework.Mapi;
using Evrania.Services.Outlook.Framework.OOM;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.LargeFileSend;
using Microsoft.Office.Interop.Outlook;
using Exception = System.Exception;

namespace Evrania.Services.Outlook.AddIn.LargeFileSend
{
    public partial class LargeFileMailItem : ILargeFileMailItem
    {
        /// <summary>
        /// Large and Normal are separate bits, so GetAttachmentTypes can OR them; Mixed equals
        /// Large | Normal (2 | 1 = 3).
        /// </summary>
        [Flags]
        public enum AttachmentTypes
        {
            None    = 0,
            Normal  = 1,
            Large   = 2,
            Mixed   = 3
        }

        private ILog                                        _log;
        /// <summary>
        /// Cache of decoded backing-file records; null means not yet built or invalidated by an
        /// attachment change.
        /// </summary>
        private List<LargeFileAttachmentInfo>               _lfsAttachments;
        private SafeMailItem                                _safeMailitem;

        /// <summary>
        /// The wrapper is created first because EnsureSaved reads its Saved state, so building an
        /// instance can persist an unsaved draft.
        /// </summary>
        public LargeFileMailItem( OutlookProfile profile, MailItem mailItem )
        {
            _log         = Log.Default.GetLogger<LargeFileMailItem>();
            _safeMailitem = new SafeMailItem( profile, mailItem );
            EnsureSaved();
        }

        /// <summary>
        /// Uses the add-in's current profile, so AddInApplication.Instance must be set up before
        /// this overload is called.
        /// </summary>
        public LargeFileMailItem( MailItem mailItem ) : this( AddInApplication.Instance.Profile, mailItem )
        {
        }

        public string Subject
        {
            // Null is turned into an empty string on both read and write, so callers never see or
            // store a null subject.
            get { return _safeMailitem.Subject ?? String.Empty; }
            set { _safeMailitem.Subject = value ?? String.Empty; }
        }

        public StringMap ExtraHeaders
        {
            get
            {
                // A new StringMap is built from the spooler headers on each read.
                return new StringMap( _safeMailitem.AllSpoolerHeaders );
            }
        }

        public string Body
        {
            get
            {
                return _safeMailitem.Body;
            }
        }

        public BodyType BodyType
        {
            get
            {
                // Only HTML maps to BodyType.HTML; every other format, such as RTF, is reported as
                // PlainText.
                return _safeMailitem.BodyFormat == OlBodyFormat.olFormatHTML ? BodyType.HTML : BodyType.PlainText;
            }
        }

        public List<MailAddress> To
        {
            get
            {
                // Returns a fresh list, empty when the item has no recipients, so callers can add
                // or remove entries without changing the item's own recipient collection.
                return _safeMailitem.To != null ? new List<MailAddress>( _safeMailitem.To ) : new List<MailAddress>();
            }
        }

        public List<MailAddress> Cc
        {
            get
            {
                return _safeMailitem.Cc != null ? new List<MailAddress>( _safeMailitem.Cc ) : new List<MailAddress>();
            }
        }

        public List<MailAddress> Bcc
        {
            get
            {
                return _safeMailitem.Bcc != null ? new List<MailAddress>( _safeMailitem.Bcc ) : new List<MailAddress>();
            }
        }

        public void Refresh()
        {
            _safeMailitem.RefreshAttachments();
        }

        public IEnumerable<SafeAttachment> Attachments
        {
            get { return _safeMailitem.Attachments; }
        }

        public void MarkAsUnsaved()
        {
            _safeMailitem.MarkAsUnsaved();
        }

        public bool ContainsLargeFiles()
        {
            // An attachment counts as large when LargeFileProxy recognises its name as a backing
            // file.
            return _safeMailitem.Attachments.Any( sa => LargeFileProxy.IsBackingFile( sa.Name ) );
        }

        public static bool ContainsLargeFiles( MailItem mailItem)
        {
            return ContainsLargeFiles( mailItem, AddInApplication.Instance.Profile );
        }

        public static bool ContainsLargeFiles( MailItem mailItem, OutlookProfile profile )
        {
            // The temporary wrapper is disposed when the using block ends, also when the check
            // throws.
            using ( var safeMailItem = new SafeMailItem( profile, mailItem ) )
            {
                return safeMailItem.Attachments.Any( s => LargeFileProxy.IsBackingFile( s.Name ) );
            }
        }

        public static int CountLargeFiles( MailItem mailItem )
        {
            using ( var safeMailItem = new SafeMailItem( AddInApplication.Instance.Profile, mailItem ) )
            {
                return safeMailItem.Attachments.Count();
            }
        }

        public static AttachmentTypes GetAttachmentTypes( MailItem mailItem )
        {
            return GetAttachmentTypes( mailItem, AddInApplication.Instance.Profile );
        }

        public static AttachmentTypes GetAttachmentTypes( MailItem mailItem, OutlookProfile profile )
        {
            // Starts at None, so an item with no attachments returns None; one backing file plus
            // one ordinary file sets both bits and yields Mixed.
            var attachmentType = AttachmentTypes.None;

            using ( var safeMailItem = new SafeMailItem( profile, mailItem ) )
            {
                if ( safeMailItem.Attachments.Any( s => LargeFileProxy.IsBackingFile( s.Name ) ) )
                {
                    attachmentType |= AttachmentTypes.Large;
                }

                if ( safeMailItem.Attachments.Any( s => !LargeFileProxy.IsBackingFile( s.Name ) ) )
                {
                    attachmentType |= AttachmentTypes.Normal;
                }
            }
            return attachmentType;
        }

        public static void RemoveLargeFiles(MailItem mailItem)
        {
            RemoveLargeFiles(mailItem, AddInApplication.Instance.Profile);
        }

        public static void RemoveLargeFiles( MailItem mailItem, OutlookProfile profile )
        {
            using ( var safeMailItem = new SafeMailItem( profile, mailItem ) )
            {
                // The query is lazy, so the name test runs as the loop enumerates the attachments.
                var largeFiles = safeMailItem.Attachments.Where( s => LargeFileProxy.IsBackingFile( s.Name ) );
                foreach ( var largeFile in largeFiles )
                {
                    largeFile.Delete();
                }

                // The attachment list is reloaded before saving so the wrapper reflects the
                // deletions, and the save makes them persist on the item.
                safeMailItem.RefreshAttachments();
                safeMailItem.Save();
            }
        }

        public static bool HasOnlyEmbeddedAttachments(MailItem mailItem, OutlookProfile profile)
        {
            using (var safeMailItem = new SafeMailItem(profile, mailItem))
            {
                var htmlAttachmentFinder = new HtmlInlineAttachmentFinder();

                // Collects the content ids that the HTML body refers to; an attachment is inline
                // only if its ContentId matches one of them.
                var cids = htmlAttachmentFinder.FindCids(safeMailItem.HtmlBody);

                // Any attachment without a matching content id makes the result false; an item
                // with no attachments returns true.
                if (safeMailItem.Attachments.Any(s => !IsEmbeddedAttachment(s.ContentId, cids)))
                {
                    return false;
                }
            }

            return true;
        }

        private static bool IsEmbeddedAttachment(string contentId, IEnumerable<string> cids)
        {
            // An attachment without a ContentId can never be inline.
            if (String.IsNullOrEmpty(contentId))
            {
                return false;
            }

            // Matches by suffix and ignores case, so a cid string "cid:Img1" matches ContentId
            // "img1".
            return cids.Any(cid => cid.EndsWith(contentId, StringComparison.InvariantCultureIgnoreCase));
        }

        private void ReplaceStandardAttachments()
        {
            bool changed = false;

            // Each ordinary attachment is replaced by a backing file that describes it;
            // attachments already recognised as backing files are left alone.
            foreach ( var attachment in _safeMailitem.Attachments )
            {
                if (!LargeFileProxy.IsBackingFile( attachment.Name ))
                {
                    // Gets a unique temporary path based on the attachment name, so attachments
                    // with the same name do not overwrite each other's copies.
                    string filename = LargeFileAttachmentInfo.GetUniqueTempFilename( attachment.Name, null );
                    try
                    {
                        attachment.SaveAsFile(filename);
                        ILargeFileProxy lfa = new LargeFileProxy(filename, true);
                        // Copies the ContentId onto the proxy's info so the record still links to
                        // the inline reference in the HTML body.
                        lfa.Info.ContentId = attachment.ContentId;

                        string backingFile = lfa.CreateBackingFile();
                        try
                        {
                            // The backing file is attached under the proxy's display name before
                            // the original is deleted, so if attaching fails the original stays
                            // and control passes to the catch.
                            CreateAttachment( backingFile, lfa.Info.DisplayName );
                        }
                        finally
                        {
                            // The local backing file is removed even when attaching throws, since
                            // the item now holds its own copy or nothing.
                            File.Delete( backingFile );
                        }
                        DeleteAttachment( attachment );
                        changed = true;
                    }
                    catch (Exception x)
                    {
                        // An attachment whose Type is 0 that cannot be saved is logged and left in
                        // place; any other failure is logged and rethrown, stopping the
                        // replacement loop.
                        if( attachment.Type == 0 )
                        {
                            if ( _log.IsErrorEnabled )
                            {
                                _log.Error( "LFS: ReplaceStandardAttachments: Unable to save attachment (Ignoring as Type = 0).");
                            }
                        }
                        else
                        {
                            if ( _log.IsErrorEnabled )
                            {
                                _log.Error( "LFS: ReplaceStandardAttachments: Unable to save attachment. ", x );
                            }

                            throw;
                        }
                    }
                }
            }

            if (changed)
            {
                // Reloads the wrapper's attachment list and drops the cache so GetLfsAttachments
                // decodes the new backing files.
                _safeMailitem.RefreshAttachments();
                _lfsAttachments = null;
            }
        }


        public IEnumerable<LargeFileAttachmentInfo> GetLfsAttachments()
        {
            // Runs on every call, before the cache check, so any ordinary attachment added since
            // the last call is converted first.
            ReplaceStandardAttachments();

            if ( _lfsAttachments == null )
            {
                // Capacity is the attachment count because after the replacement step each
                // attachment is expected to be a backing file.
                _lfsAttachments = new List<LargeFileAttachmentInfo>( _safeMailitem.Attachments.Count() );

                foreach ( var sa in _safeMailitem.Attachments )
                {
                    string tempFilePath = "";
                    try
                    {
                        // A GUID-based name in the temp folder keeps the saved copies from
                        // colliding; the attachment's extension is kept on the path.
                        tempFilePath = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString() + sa.Extension );
                        sa.SaveAsFile( tempFilePath );

                        // The check runs on the saved file, not just the name; a file that fails
                        // it is logged and left out of the list.
                        if ( LargeFileProxy.IsBackingFile( tempFilePath ) )
                        {
                            ILargeFileProxy lfa = LargeFileProxy.Load( tempFilePath );
                            LargeFileAttachmentInfo info = lfa.Info;
                            _lfsAttachments.Add( info );
                        }
                        else
                        {
                            if ( _log.IsErrorEnabled )
                            {
                                _log.Error( "LFS: GetLfsAttachments, found non-backing file in attachment list." );
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // A failure on one attachment is logged and skipped, so the list can hold
                        // fewer entries than the item has attachments.
                        if ( _log.IsErrorEnabled )
                        {
                            _log.Error( "LFS: failed to convert SafeAttachment to LargeFileAttachmentInfo, name: [{" + sa.Name + "}]", e );
                        }
                    }
                    finally
                    {
                        // The temporary copy is deleted whether decoding succeeded or not; an
                        // empty path means no name was built.
                        if ( !string.IsNullOrEmpty( tempFilePath ) )
                        {
                            File.Delete( tempFilePath );
                        }
                    }
                }
            }

            return _lfsAttachments;
        }

        public void AddAttachment( ILargeFileProxy largeFileAttachment )
        {
            string filename = String.Empty;
            try
            {
                // The proxy writes its backing file locally, and that file is attached under the
                // proxy's display name.
                filename = largeFileAttachment.CreateBackingFile();

                CreateAttachment( filename, largeFileAttachment.Info.DisplayName );

                // Clearing and nulling the cache makes the next GetLfsAttachments call rebuild it
                // with the new attachment.
                if ( _lfsAttachments != null )
                {
                    _lfsAttachments.Clear();
                    _lfsAttachments = null;
                }
            }
            catch ( Exception e )
            {
                // Errors are logged and not rethrown, so the caller cannot tell from this method
                // whether the attachment was added.
                _log.Error( "LFS: failed to AddAttachment for LargeFileProxy, name: [{" + largeFileAttachment.Info.LargeFileName + "}]", e );
            }
            finally
            {
                // If CreateBackingFile threw, filename is still empty and nothing is deleted.
                if ( !String.IsNullOrEmpty( filename ) )
                    File.Delete( filename );
            }
        }

        private void CreateAttachment( string filename, string display = null )
        {
            try
            {
                // With no display name given, the file's name without its folder is shown, e.g.
                // "C:\\tmp\\a.dat" shows as "a.dat".
                var displayName = display ?? Path.GetFileName( filename );
                IsAttachmentBeingProcessed = true;
                _safeMailitem.CreateAttachment( filename, displayName );
            }
            finally
            {
                // The flag is reset in finally so it does not stay true after a failed attach.
                IsAttachmentBeingProcessed = false;
            }
        }

        /// <summary>
        /// Static, so it is shared by every instance and is true only while a CreateAttachment call
        /// is running.
        /// </summary>
        public static bool IsAttachmentBeingProcessed { get; private set; }

        /// <summary>
        /// Attaches the file as it is, without making a backing file; the file on disk is not
        /// deleted here, so it stays with the caller.
        /// </summary>
        public void AddAttachment( string filename )
        {
            try
            {
                CreateAttachment( filename );

                if ( _lfsAttachments != null )
                {
                    _lfsAttachments.Clear();
                    _lfsAttachments = null;
                }
            }
            catch ( Exception e )
            {
                // Errors are logged and swallowed, as in the proxy overload.
                _log.Error("LFS: failed to AddAttachment for file, name: [{" + filename + "}]", e );
            }
        }

        public MailXSmash GetXSmash()
        {
			// The record is filled from the item's metadata; EvraniaId is always empty here and
			// Subject is never null.
			return new MailXSmash
			{
				ExchangeThreadId = _safeMailitem.ConversationIndex,
				From = _safeMailitem.Sender,
				HeaderDate = _safeMailitem.HeaderTime,
				InternetMessageId = _safeMailitem.InternetMessageId,
				LegacySmash = _safeMailitem.LegacySmash,
				EvraniaId = String.Empty,
				Subject = _safeMailitem.Subject ?? String.Empty
			};
        }

        /// <summary>
        /// Tries FileName first, falls back to DisplayName when FileName is empty or threw a
        /// COMException, and returns the extension with its dot, e.g. "report.pdf" gives ".pdf"; no
        /// extension or an invalid path gives an empty string.
        /// </summary>
        private static string GetAttachmentExtension( Microsoft.Office.Interop.Outlook.Attachment attachment )
        {
            var attFilename = String.Empty;
            try
            {
                attFilename = attachment.FileName;
            }
            catch (System.Runtime.InteropServices.COMException)
            {
            }

            try
            {
                if( String.IsNullOrEmpty(attFilename) )
                    attFilename = attachment.DisplayName;
            }
            catch (System.Runtime.InteropServices.COMException)
            {
            }

            var ext = String.Empty;
            try
            {
                ext = Path.GetExtension(attFilename);
            }
            catch( System.ArgumentException )
            {
            }
            return ext;
        }

        // Sometimes, we only partially create a new outlook mail item and save it to disk in order to figure out the size of an attachment in a message that has been spooled but has never been saved before (e.g. in Drafts)
        // Calling att.SaveAsFile throws when the Outlook Mail item doesn't already exist on disk, so we save an temporary copy of the mail item to disk to avoid this situation.
        private static void SaveAttachmentAsFile( MailItem mailItem, Microsoft.Office.Interop.Outlook.Attachment att, string path )
        {
            try
            {
                // The first attempt does not log, because a failure here is expected when the item
                // has never been saved.
                bool ok = SaveAttachmentToPath( att, path, false );

                // Only an unsaved item is saved and retried; if the item is already saved, a
                // second attempt would fail the same way.
                if ( !ok && !mailItem.Saved )
                {
                    if ( SaveMailItem( mailItem ) )
                    {
                        ok = SaveAttachmentToPath( att, path );
                    }
                }

                // Failures are only logged, so this method never throws and callers must check
                // whether the file exists.
                if ( !ok )
                {
                    var log = Log.Default.GetLogger<LargeFileMailItem>();
                    if ( log.IsErrorEnabled )
                    {
                        log.Error( "LFS: SaveAttachmentAsFile failed, path = {0}, att.filename = {1}, att.displayname = {2}", path, att.FileName, att.DisplayName );
                    }
                }
            }
            catch ( Exception x )
            {
                var log = Log.Default.GetLogger<LargeFileMailItem>();
                if ( log.IsErrorEnabled )
                {
                    log.Error( "LFS: SaveAttachmentToPath failed ", x );
                }
            }
        }

        /// <summary>
        /// Returns true on success and false on any exception, logging it only when reportErrors is
        /// true.
        /// </summary>
        private static bool SaveAttachmentToPath( Microsoft.Office.Interop.Outlook.Attachment att, string path, bool reportErrors = true )
        {
            try
            {
                att.SaveAsFile( path );
                return true;
            }
            catch ( Exception x )
            {
                if ( reportErrors )
                {
                    var log = Log.Default.GetLogger<LargeFileMailItem>();
                    if ( log.IsErrorEnabled )
                    {
                        log.Error( "LFS: SaveAttachmentToPath failed ", x );
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns false instead of throwing, so SaveAttachmentAsFile can skip the retry when the
        /// item cannot be saved.
        /// </summary>
        private static bool SaveMailItem( MailItem mailItem )
        {
            try
            {
                mailItem.Save();
                return true;
            }
            catch ( Exception x )
            {
                var log = Log.Default.GetLogger<LargeFileMailItem>();
                if ( log.IsErrorEnabled )
                {
                    log.Error( "LFS: SaveMailItem failed.  Was the associated mailitem deleted from the drafts folder? ", x );
                }
            }
            return false;
        }

        /// <summary>
        /// A failed delete is logged and swallowed, so ReplaceStandardAttachments still counts the
        /// replacement as done even if the original stays on the item.
        /// </summary>
        private static void DeleteAttachment( SafeAttachment sa )
        {
            try
            {
                sa.Delete();
            }
            catch (Exception x)
            {
                var log = Log.Default.GetLogger<LargeFileMailItem>();
                if ( log.IsErrorEnabled )
                {
                    log.Error( "LFS: DeleteAttachment failed ", x );
                }
            }
        }

        public const   string AttachmentExclusionList   = "vcf";

        // Set to true to enable a more expensive slower algorithm for calculating the size of mail messages with embedded unsaved mailitem attachments.
        // This is a workaround because Outlook sometimes returns an incorrect size (eg zero bytes) for unsaved attachments.
        // Trade-offs include sever performance overhead, extra mail item saved to the drafts folder and interference with the
        // cyclical walk though the attachments (eg adjusting position index in Outlook external inspector).
        // Resulting in not fully populated mapi item data.
        public static bool GetAttachmentSizeFromDisk = false;

        /// <summary>
        /// Sums the sizes of all attachments; an attachment whose size cannot be found adds
        /// nothing, e.g. sizes 1200 and 0 with GetAttachmentSizeFromDisk false give 1200.
        /// </summary>
        public static long GetMessageSize( MailItem mailItem )
        {
            var log = Log.Default.GetLogger<LargeFileMailItem>();

            long msgSize = 0;
            var list = mailItem.Attachments;
            // Outlook's attachment collection is indexed from 1, so the loop runs from 1 to Count
            // inclusive.
            for( int nCount = 1; nCount <= list.Count; ++nCount )
            {
                var att = list[nCount];
                string tempFilename = String.Empty;
                bool deleteFile = false;

                try
                {
                    long attSize = att.Size;

                    // For Outlook 2010 if FS inserts a file that has never been saved before, then Outlook's att.Size method always returns 0 or 200!
                    // Workaround is to save the file to disk to determine its actual size. Make this slower behaviour configurable for user choice.
                    if ( attSize <= 0 )
                    {
                        if ( !GetAttachmentSizeFromDisk )
                        {
                            if ( log.IsWarnEnabled )
                            {
                                log.Warn( "LFS: GetMessageSize: Zero size, but GetAttachmentSizeFromDisk is false, Attachment ('{0}')", att.DisplayName );
                            }
                            // Skipping with continue still runs the finally block, so the COM
                            // attachment is released.
                            continue;
                        }

                        if ( log.IsDebugEnabled )
                        {
                            log.Debug( "LFS: GetMessageSize - GetAttachmentSizeFromDisk, Attachment ('{0}')", att.DisplayName );
                        }

                        // An existing Outlook temp copy of the attachment is used first; only if
                        // none exists is the attachment saved to a new file.
                        tempFilename = LargeFileProxy.TryGetOutlookSecureTempFilename( att );
                        if ( !File.Exists( tempFilename ) )
                        {
                            // GetTempFileName creates an empty file, which is deleted so only the
                            // name is kept before the extension is changed.
                            tempFilename = Path.GetTempFileName();

                            if ( File.Exists( tempFilename ) )
                            {
                                File.Delete( tempFilename );
                            }

                            var ext = GetAttachmentExtension( att );
                            if ( string.IsNullOrEmpty( ext ) )
                            {
                                // Without an extension the attachment is skipped and adds nothing
                                // to the total.
                                continue;
                            }

                            tempFilename = Path.ChangeExtension( tempFilename, ext );

                            // Changing the extension gives a new path that may already exist, so
                            // it is cleared before saving.
                            if ( File.Exists( tempFilename ) )
                            {
                                File.Delete( tempFilename );
                            }

                            SaveAttachmentAsFile( mailItem, att, tempFilename );

                            // Only files this method created are deleted; an Outlook temp copy
                            // found above is left in place.
                            deleteFile = true;
                        }

                        if ( LargeFileProxy.IsBackingFile( tempFilename, true ) )
                        {
                            // For a backing file the size recorded in its info is used, not the
                            // length of the small backing file itself.
                            attSize = LargeFileProxy.Load( tempFilename ).Info.Size;
                        }
                        else if ( File.Exists( tempFilename ) )
                        {
                            FileInfo fileInfo = new FileInfo( tempFilename );
                            attSize = fileInfo.Length;
                        }
                    }

                    msgSize += attSize;

                    if ( log.IsDebugEnabled )
                    {
                        log.Debug( "LFS: GetMessageSize, Attachment ('{0}') {1}, Size = {2} (total = {3}), temp = {4}", att.DisplayName, nCount.ToString(), attSize.ToString(), msgSize.ToString(), tempFilename );
                    }
                }
                finally
                {
                    if ( deleteFile && File.Exists( tempFilename ) )
                    {
                        File.Delete( tempFilename );
                    }

                    // Each attachment COM object is released every iteration, including skipped
                    // ones, and the collection is released after the loop.
                    ComObj<object>.SafeRelease( att, true );
                }
            }
            ComObj<object>.SafeRelease( list, true );

            return msgSize;
        }

        private void EnsureSaved()
        {
            // Saves only when the wrapper reports unsaved changes, so an already saved item is not
            // written again.
            if ( _safeMailitem != null && !_safeMailitem.Saved )
            {
                _safeMailitem.Save();
            }
        }
    }
}
