/*
 * Drives a feedback form and sends its contents together with diagnostic files. The service holds
 * one shared submission model whose Send and Cancel commands call back into this class, and it
 * resets that model each time the form is activated. On Send it collects optional clipboard
 * contents and log and configuration files found on disk, packs them into a zip in the temp
 * folder, uploads each resulting file as a mail attachment, and then submits the case reference
 * and comment with those attachments. One progress alert is handed down the chain so that each
 * stage can advance it. A single CancellationTokenSource field is shared: each send and each
 * activation cancels the previous source and replaces it, so an older send stops at its next
 * cancellation check.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Evrania.Logging;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Services.Outlook.Extension.Server.Exceptions;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Windows.Common.Zip;
using Evrania.Services.Windows.Interfaces;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    /// <summary>
    /// With the Shared creation policy, MEF hands every importer in a container the same instance,
    /// so FeedbackData and the token source are common to all of them.
    /// </summary>
    [Export(typeof(IFeedbackService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class FeedbackService : BindableBase, IFeedbackService, IDisposable
    {
        /// <summary>
        /// Fixed file names searched for by GetLogFileArtifactsAsync, and the dl3 folder name that
        /// is used to trim the assembly path before the mapiutils log is searched for.
        /// </summary>
        private const string MsoDllFormServerLogFilename = "MsoFormServer.dll.log";
        private const string AdxLoaderLogFilename = "adxloader.log";
        private const string MapiUtilsLog = "mapiutils.dll.log";
        private const string VstoTempFolder = "dl3";
        private const string InstallerLog = "upgrade-msi.log";
        private const string SettingsMcx = "settings.mcx";
        /// <summary>
        /// The zip is always written to this same name in the temp folder, so every send targets
        /// the same path.
        /// </summary>
        private const string ZipPackFileName = "artifacts.zip";
        private const string AddInConfigurationDllFile = "Evrania.Services.Outlook.AddIn.dll.config";
        /// <summary>
        /// Temp file names for the clipboard text and image. Any existing file is deleted before it
        /// is written, so each send holds only the current clipboard contents.
        /// </summary>
        private const string ClipboardFilename = "clipboard.mso.txt";
        private const string ImageFilename = "image.mso.png";
        /// <summary>
        /// Static logger. Most debug and error messages are built only after checking the matching
        /// Is...Enabled flag.
        /// </summary>
        private static readonly ILog Log = Evrania.Logging.Log.Default.GetLogger<FeedbackService>();
        private IFeedbackSubmissionModel _feedbackSubmissionModel;
        /// <summary>
        /// Shared by ExecuteSendCommand and ActivateContainerAsync. It starts with a live instance
        /// so that the first Cancel call always has a source to act on.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// MEF calls this constructor with the imported services. It builds the single FeedbackData
        /// model in a closed, empty, NotStarted state, with the commands bound to this instance's
        /// handlers. The Send command's execute delegate is an async lambda, so the command returns
        /// to its caller at the first await. Failures inside the send are handled by the try block
        /// in ExecuteSendCommand.
        /// </summary>
        [ImportingConstructor]
        public FeedbackService(
            IRegionManager regionManager,
            IEventAggregator eventAggregator,
            IServiceAgent serviceAgent,
            IProfileService profileService,
            IAlertService alertService)
        {
            RegionManager = regionManager;
            EventAggregator = eventAggregator;
            ServiceAgent = serviceAgent;
            ProfileService = profileService;
            AlertService = alertService;

            // Empty Comment and CaseReference make CanExecuteSendCommand false until the user
            // fills in both fields.
            FeedbackData = new FeedbackSubmissionModel
            {
                IsOpen = false,
                CaseReference = string.Empty,
                Comment = string.Empty,
                Artifacts = new System.Collections.ObjectModel.ObservableCollection<IFeedbackSubmissionArtifactModel>(),
                SendStatus = MethodActionStatus.NotStarted,
                SendCommand = new DelegateCommand<IFeedbackSubmissionModel>(async p => await ExecuteSendCommand(p), p => CanExecuteSendCommand(p)),
                CancelCommand = new DelegateCommand<IFeedbackSubmissionModel>(p => ExecuteCancelCommand(p), p => CanExecuteCancelCommand(p))
            };
        }

        private IRegionManager RegionManager { get; }
        private IEventAggregator EventAggregator { get; }
        private IServiceAgent ServiceAgent { get; }
        private IAlertService AlertService { get; }
        private IProfileService ProfileService { get; }

        /// <summary>
        /// Bindable model for the form. Through BindableBase.SetProperty, replacing the model
        /// raises PropertyChanged only when the new value differs from the current one.
        /// </summary>
        public IFeedbackSubmissionModel FeedbackData
        {
            get => _feedbackSubmissionModel;
            set => SetProperty(ref _feedbackSubmissionModel, value);
        }

        // Buttons
        private async Task ExecuteSendCommand(IFeedbackSubmissionModel feedback)
        {
            // A null model or an empty comment stops the send without any alert. Unlike
            // CanExecuteSendCommand, this check does not look at the case reference.
            if (string.IsNullOrEmpty(feedback?.Comment))
            {
                return;
            }

            _cancellationTokenSource?.Cancel(); // Avoids duplicate calls.
            _cancellationTokenSource = new CancellationTokenSource(); // Creates a fresh CancellationTokenSource for the next send request.
            if (Log.IsDebugEnabled)
            {
                Log.Debug("feedback Send request for user " + ProfileService.PrimaryPadea.MailboxAddress.Address);
            }

            // MARK: Start sending process
            feedback.SendStatus = MethodActionStatus.Running;
            // The progress alert starts at 0. Each gathering stage raises Value by one, the upload
            // loop overwrites it with its own running total, and success sets it to 100.
            ProgressAlert alertProgress = AlertService.CreateProgressAlert(Resources.Settings_FeedbackTitle, Resources.Settings_Feedback_SubmitTechnicalInformation, Resources.Settings_FeedbackStatus_Preparing, 0d, ProgressAlertType.LargeFileSend);
            // Closes the form right away. The rest of the work is shown only through the progress
            // alert and the final success or warning alert.
            FeedbackData.IsOpen = false;

            try
            {
                // The scheduler is captured here, on the thread that runs the command, so that the
                // clipboard stage can run on that same thread later.
                // FromCurrentSynchronizationContext throws InvalidOperationException when the
                // thread has no synchronization context, and the general catch below handles that.
                var attachments = await UploadArtifactsAsync(alertProgress, _cancellationTokenSource.Token, feedback, TaskScheduler.FromCurrentSynchronizationContext());
                // Adds one step after the uploads so the bar visibly advances before the submit
                // call starts.
                alertProgress.Value++;
                alertProgress.Message = Resources.Settings_FeedbackStatus_Sending;

                // SendFeedbackAsync checks the token before it submits. A send cancelled by a
                // newer send or by reactivation therefore ends up in the
                // OperationCanceledException catch.
                await SendFeedbackAsync(_cancellationTokenSource.Token, feedback, attachments);
                if (Log.IsDebugEnabled)
                {
                    Log.Debug("feedback Send completed for for user " + ProfileService.PrimaryPadea.MailboxAddress.Address);
                }

                // Success fixes the bar at 100 whatever the upload loop reached. For example,
                // three uploads of 33 each leave it at 99 before this line runs.
                alertProgress.Value = 100;
                alertProgress.Message = Resources.Settings_FeedbackStatus_Sent;
                AlertService.CreateSuccessAlert(Resources.Settings_FeedbackStatus_Success, Resources.Settings_FeedbackAlert_FeedbackSentSuccessfully, AlertPersistencyMode.Timed);
                feedback.SendStatus = MethodActionStatus.Completed;
            }
            catch (ServiceAgentException exception)
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug("feedback Send Failed for user " + ProfileService.PrimaryPadea.MailboxAddress.Address, exception);
                }

                alertProgress.Message = Resources.Settings_FeedbackStatus_Failed;
                AlertService.CreateWarningAlert(Resources.Failed, Resources.Settings_FeedbackAlert_FeedbackFailedToSend, AlertPersistencyMode.Timed);
                feedback.SendStatus = MethodActionStatus.Failed;
            }
            catch (OperationCanceledException)
            {
                // The newer send or the reopened form that cancelled this request owns the status.
                if (Log.IsDebugEnabled)
                {
                    Log.Debug("feedback Send cancelled");
                }
            }
            catch (Exception exception)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error("feedback Send Failed", exception);
                }

                alertProgress.Message = Resources.Settings_FeedbackStatus_Failed;
                AlertService.CreateWarningAlert(Resources.Failed, Resources.Settings_FeedbackAlert_FeedbackFailedToSend, AlertPersistencyMode.Timed);
                feedback.SendStatus = MethodActionStatus.Failed;
            }
            finally
            {
                // Runs on success, failure and cancellation alike, so no progress alert is left on
                // screen.
                AlertService.ClearProgressAlert(alertProgress);
            }
        }

        /// <summary>
        /// Enables Send only when both Comment and CaseReference are non-empty and no send is
        /// running. A null model or null text makes the lifted comparison with 0 false. For
        /// example, Comment "x" with CaseReference "" returns false.
        /// </summary>
        private bool CanExecuteSendCommand(IFeedbackSubmissionModel feedback)
        {
            return feedback?.Comment?.Length > 0
                   && feedback.CaseReference?.Length > 0
                   && feedback.SendStatus != MethodActionStatus.Running;
        }

        /// <summary>
        /// Only closes the form. The entered text, the artifacts and any running send are left as
        /// they are; the fields are reset in ActivateContainerAsync.
        /// </summary>
        private void ExecuteCancelCommand(IFeedbackSubmissionModel feedback)
        {
            if (feedback != null)
            {
                feedback.IsOpen = false;
            }
        }

        /// <summary>
        /// Cancel stays enabled in every state, including while a send is running.
        /// </summary>
        private bool CanExecuteCancelCommand(IFeedbackSubmissionModel feedback)
        {
            return true;
        }

        /// <summary>
        /// Turns a path into an artifact only when the path is not blank and the file exists;
        /// otherwise it returns null, and every caller checks for that. Only the blank-path case is
        /// logged. Token starts empty and is not filled in here.
        /// </summary>
        private static IFeedbackSubmissionArtifactModel CreateArtifactFromFile(
            string filePath,
            string artifactTitleName)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                if (Log.IsDebugEnabled)
                {
                    Log.Debug("FBACK Unable to find " + artifactTitleName + " in " + filePath);
                }

                return null;
            }

            if (!File.Exists(filePath))
            {
                return null;
            }

            return new FeedbackSubmissionArtifactModel
            {
                FilePath = filePath,
                Name = artifactTitleName,
                Token = string.Empty
            };
        }

        /// <summary>
        /// Runs synchronously despite its name. It cancels any running send first, so the cancelled
        /// send leaves the fresh NotStarted status alone. It then clears the fields, the clipboard
        /// flag and the artifact list from the previous send, and opens the form. A null model
        /// makes the call do nothing.
        /// </summary>
        public void ActivateContainerAsync()
        {
            if (FeedbackData == null)
            {
                return;
            }

            try
            {
                _cancellationTokenSource?.Cancel(); // Avoids duplicate calls.
                _cancellationTokenSource = new CancellationTokenSource(); // Creates a fresh CancellationTokenSource for the next send request.

                FeedbackData.SendStatus = MethodActionStatus.NotStarted;
                FeedbackData.CaseReference = string.Empty;
                FeedbackData.Comment = string.Empty;
                FeedbackData.IncludeClipboard = false;
                FeedbackData.Artifacts?.Clear();
                FeedbackData.IsOpen = true;
            }
            catch (OperationCanceledException)
            {
                // If we're here then the token has been cancelled, no real need to do anything.
            }
            catch (Exception exception)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error ($"FeedbackService.ActivateContainerAsync - {exception}");
                }
            }
        }

        /// <summary>
        /// Hands the given string to Process.Start. Any exception is written to the console and
        /// then rethrown, so the caller still sees it.
        /// </summary>
        public void LaunchExternalLink(string url)
        {
            try
            {
                Process.Start(new ProcessStartInfo(url));
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
                throw;
            }
        }

        /// <summary>
        /// Setting the context only closes the form, through the same path as the Cancel button.
        /// </summary>
        public void SetContext()
        {
            ExecuteCancelCommand(FeedbackData);
        }

        // Send Feedback
        private Task<bool> SendFeedbackAsync(
            CancellationToken cancellationToken,
            IFeedbackSubmissionModel feedback,
            List<MailAttachment> attachments)
        {
            return Task.Run(() =>
                            {
                                // If we have been cancelled, bailout before we try work.
                                cancellationToken.ThrowIfCancellationRequested();

                                // With attachments, true is passed together with the attachment
                                // array; with none, false is passed and the array argument is left
                                // out.
                                if (attachments.Count > 0)
                                {
                                    ServiceAgent.Instance.SubmitFeedback(feedback.CaseReference, feedback.Comment, true, attachments.ToArray());
                                }
                                else
                                {
                                    ServiceAgent.Instance.SubmitFeedback(feedback.CaseReference, feedback.Comment, false);
                                }

                                return true;
                            },
                            cancellationToken);
        }

        // Upload Files
        private Task<List<MailAttachment>> UploadArtifactsAsync(
            ProgressAlert alertProgress,
            CancellationToken cancellationToken,
            IFeedbackSubmissionModel feedbackData,
            TaskScheduler taskScheduler)
        {
            return Task.Run(async () =>
                            {
                                // Upload progress starts at 0, so step becomes 100 divided by the
                                // number of artifacts. For example, two artifacts give step 50 and
                                // the bar shows 50 and then 100. Three artifacts give 33, 66 and
                                // 99.
                                int progress = 0;
                                var attachments = new List<MailAttachment>();

                                if (feedbackData == null)
                                {
                                    return attachments;
                                }

                                // If we have been cancelled, bailout before we try work.
                                cancellationToken.ThrowIfCancellationRequested();

                                // 1: Check the clipboard
                                 List<IFeedbackSubmissionArtifactModel> rawArtifacts = new List<IFeedbackSubmissionArtifactModel>();
                                if (feedbackData.IncludeClipboard)
                                {
                                    if (Log.IsDebugEnabled)
                                    {
                                        Log.Debug("FBACK Preparing to include Clipboard in list of artifacts");
                                    }

                                    // Awaits the clipboard task, which runs on the captured UI
                                    // scheduler because the WPF Clipboard class must be used from
                                    // an STA thread and thread-pool threads are not STA.
                                    rawArtifacts.AddRange(await GetClipboardArtifactsAsync(alertProgress, cancellationToken, taskScheduler));
                                }

                                // 2: Check for available logs
                                if (Log.IsDebugEnabled)
                                {
                                    Log.Debug("FBACK Preparing to include log files in list of artifacts");
                                }

                                // Log files are gathered on every send, whether or not the
                                // clipboard is included.
                                rawArtifacts.AddRange(await GetLogFileArtifactsAsync(alertProgress, cancellationToken));

                                // 3: Ignore if there are no rawArtifacts
                                if (rawArtifacts.Count == 0)
                                {
                                    return attachments;
                                }

                                // 5: Compress
                                List<IFeedbackSubmissionArtifactModel> compressedArtifacts = await CompressArtifactsAsync(alertProgress, cancellationToken, rawArtifacts);

                                // 4: Clean up artifacts and include any rawArtifacts which may not compress
                                compressedArtifacts.RemoveAll(a => a == null);
                                // The artifacts are also recorded on the shared model.
                                // ActivateContainerAsync clears this collection the next time the
                                // form opens.
                                FeedbackData.Artifacts.AddRange(compressedArtifacts);

                                // 6: Calculate progress
                                int step = compressedArtifacts.Count > 0 ? (100 - progress) / compressedArtifacts.Count : (100 - progress);
                                int count = 1;

                                // 7: Go through the artifacts and attach them
                                foreach (IFeedbackSubmissionArtifactModel rawArtifact in compressedArtifacts)
                                {
                                    try
                                    {
                                        // Builds the attachment from path and display name, then
                                        // uploads the file. The returned token is stored on the
                                        // attachment for the later submit call.
                                        // FileShare.ReadWrite lets the file be read while another
                                        // process still has it open for writing.
                                        MailAttachment mailAttachment = MailUtils.MailAttachmentFactory(rawArtifact.FilePath, rawArtifact.Name);
                                        mailAttachment.Token = ServiceAgent.Instance.UploadAttachment(new FileStream(rawArtifact.FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), mailAttachment);
                                        attachments.Add(mailAttachment);

                                        if (alertProgress != null)
                                        {
                                            alertProgress.Message = string.Format(Resources.Settings_FeedbackAlert_Uploading, count, compressedArtifacts.Count);
                                        }
                                    }
                                    catch (Exception exception)
                                    {
                                        Log.Error(exception.Message);
                                    }
                                    finally
                                    {
                                        // 8 - Update the progress
                                        progress += step;
                                        if (alertProgress != null)
                                        {
                                            alertProgress.Value = progress;
                                        }
                                    }

                                    // Counts files for the "count of total" uploading message
                                    // shown on the next pass.
                                    count++;

                                    // If we have been cancelled, bailout before the next work.
                                    cancellationToken.ThrowIfCancellationRequested();
                                }

                                return attachments;
                            },
                            cancellationToken);
        }

        /// <summary>
        /// Packs the raw artifacts into one zip in the temp folder. Each item is offered to the
        /// zipper with AddEntry. Items for which AddEntry returns false are kept aside and returned
        /// next to the zip artifact, so they are uploaded as separate files. An empty input returns
        /// an empty list without creating a zipper.
        /// </summary>
        private static Task<List<IFeedbackSubmissionArtifactModel>> CompressArtifactsAsync(
            ProgressAlert alertProgress,
            CancellationToken cancellationToken,
            List<IFeedbackSubmissionArtifactModel> rawArtifacts)
        {
            return Task.Run(() =>
                            {
                                // If we have been cancelled, bailout before we try work.
                                cancellationToken.ThrowIfCancellationRequested();

                                // 1: Create Zip object
                                var result = new List<IFeedbackSubmissionArtifactModel>();
                                if (!rawArtifacts.Any())
                                {
                                    return result;
                                }

                                string compressedFilepath = Path.Combine(Path.GetTempPath(), ZipPackFileName);
                                // Creates the zipper for the fixed temp path. Its ZipFile property
                                // is read after the loop to find the file to attach.
                                IZipper zipper = ZipFactory.CreateZipper(ZipFactory.ZipType.Native, compressedFilepath, true);
                                var artifactsNotCompressed = new List<IFeedbackSubmissionArtifactModel>();

                                // Raises the progress bar by one before compression starts.
                                alertProgress.Value++;
                                alertProgress.Message = Resources.Settings_FeedbackAlert_Compressing;

                                // 3: Check for working files (if zip does not work then do not zip, otherwise log)
                                // 4: If any of the files cannot be zipped then add the original link to the result (ignore the zip)
                                foreach (IFeedbackSubmissionArtifactModel item in rawArtifacts)
                                {
                                    if (Log.IsDebugEnabled)
                                    {
                                        Log.Debug("FBACK Adding " + item.FilePath + " to zip file");
                                    }

                                    if (!zipper.AddEntry(item.FilePath))
                                    {
                                        artifactsNotCompressed.Add(item);
                                    }
                                    else if (Log.IsWarnEnabled)
                                    {
                                        Log.Warn("FBACK The file '" + item.Name + " (" + item.FilePath + ") cannot be added to the files being sent.");
                                    }

                                    // If we have been cancelled, bailout before the next work.
                                    cancellationToken.ThrowIfCancellationRequested();
                                }

                                if (Log.IsDebugEnabled)
                                {
                                    Log.Debug("FBACK Cleaning up and compressing artifacts.");
                                }

                                // Becomes null when ZipFile is blank or no file exists there. The
                                // caller removes that null.
                                IFeedbackSubmissionArtifactModel zippedArtifacts = CreateArtifactFromFile(zipper.ZipFile, ZipPackFileName);
                                result.Add(zippedArtifacts);

                                // 5: Add uncompressed items to attachment list
                                if (artifactsNotCompressed.Any())
                                {
                                    result.AddRange(artifactsNotCompressed);
                                }

                                if (Log.IsDebugEnabled)
                                {
                                    Log.Debug("FBACK Artifacts list generated.");
                                }

                                return result;
                            },
                            cancellationToken);
        }

        /// <summary>
        /// Creates a task that has not started yet and starts it on the given scheduler, which the
        /// send path supplies from the UI thread. It saves clipboard text to a temp .txt file and a
        /// clipboard image to a temp .png file, and it lists file-drop paths as they are. Errors in
        /// the text and image steps are logged and skipped. The file-list step has no try block, so
        /// an error there fails the task.
        /// </summary>
        private static Task<List<IFeedbackSubmissionArtifactModel>> GetClipboardArtifactsAsync(
            ProgressAlert alertProgress,
            CancellationToken cancellationToken,
            TaskScheduler taskScheduler)
        {
            var task = new Task<List<IFeedbackSubmissionArtifactModel>>(() =>
                                                                        {
                                                                             var artifacts = new List<IFeedbackSubmissionArtifactModel>();
                                                                            // The token is also passed to the Task constructor,
                                                                            // so a token cancelled before the task starts makes
                                                                            // it complete as cancelled without running.
                                                                            cancellationToken.ThrowIfCancellationRequested();

                                                                            // 1: Check for text on Clipboard
                                                                            if (Log.IsDebugEnabled)
                                                                            {
                                                                                Log.Debug("FBACK Check for Text in Clipboard");
                                                                            }

                                                                            if (Clipboard.ContainsText())
                                                                            {
                                                                                string tempTextFile = string.Empty;
                                                                                try
                                                                                {
                                                                                    tempTextFile = Path.Combine(Path.GetTempPath(), ClipboardFilename);

                                                                                    // AppendAllText would add to an older file's
                                                                                    // contents, so deleting first leaves only the
                                                                                    // current clipboard text in the file.
                                                                                    if (File.Exists(tempTextFile))
                                                                                    {
                                                                                        File.Delete(tempTextFile);
                                                                                    }

                                                                                    File.AppendAllText(tempTextFile, Clipboard.GetText());

                                                                                    if (Log.IsDebugEnabled)
                                                                                    {
                                                                                        Log.Debug("FBACK Adding for clipboard text to artifact list");
                                                                                    }

                                                                                    artifacts.Add(
                                                                                        new FeedbackSubmissionArtifactModel
                                                                                        {
                                                                                            FilePath = tempTextFile,
                                                                                            Name = ClipboardUtils.ClipboardTextTitle,
                                                                                            Token = string.Empty
                                                                                        });

                                                                                    // One progress step is added for the text. An error
                                                                                    // anywhere in this try block skips the step, and the
                                                                                    // artifact is kept only if it was added before the
                                                                                    // error.
                                                                                    alertProgress.Value++;
                                                                                    alertProgress.Message = Resources.Settings_FeedbackAlert_AddingClipboardText;
                                                                                    cancellationToken.ThrowIfCancellationRequested();
                                                                                }
                                                                                catch (Exception exception)
                                                                                {
                                                                                    if (Log.IsErrorEnabled)
                                                                                    {
                                                                                        Log.Error("FBACK Unable to attach the file for clipboard text: " + tempTextFile, exception);
                                                                                    }
                                                                                }
                                                                            }

                                                                            // 2: Check for image on Clipboard
                                                                            if (Log.IsDebugEnabled)
                                                                            {
                                                                                Log.Debug("FBACK Check for Image in Clipboard");
                                                                            }

                                                                            if (Clipboard.ContainsImage())
                                                                            {
                                                                                string tempImageFile = string.Empty;
                                                                                try
                                                                                {
                                                                                    tempImageFile = Path.Combine(Path.GetTempPath(), ImageFilename);

                                                                                    // The old image is deleted before Clipboard.GetImage
                                                                                    // is called, so a null image leaves no stale .png
                                                                                    // from an earlier send.
                                                                                    if (File.Exists(tempImageFile))
                                                                                    {
                                                                                        File.Delete(tempImageFile);
                                                                                    }

                                                                                    BitmapSource image = Clipboard.GetImage();

                                                                                    // GetImage can return null even after ContainsImage;
                                                                                    // in that case no file or artifact is produced.
                                                                                    if (image != null)
                                                                                    {
                                                                                        // FileMode.Create replaces any file at the path. The
                                                                                        // PNG encoder writes the clipboard bitmap as a
                                                                                        // single frame.
                                                                                        using (var fileStream = new FileStream(tempImageFile, FileMode.Create))
                                                                                        {
                                                                                            BitmapEncoder encoder = new PngBitmapEncoder();
                                                                                            encoder.Frames.Add(BitmapFrame.Create(image));
                                                                                            encoder.Save(fileStream);
                                                                                        }

                                                                                        if (Log.IsDebugEnabled)
                                                                                        {
                                                                                            Log.Debug("FBACK Adding for clipboard image to artifact list");
                                                                                        }

                                                                                        artifacts.Add(
                                                                                            new FeedbackSubmissionArtifactModel
                                                                                            {
                                                                                                FilePath = tempImageFile,
                                                                                                Name = ClipboardUtils.ClipboardScreenshotTitle,
                                                                                                Token = string.Empty
                                                                                            });

                                                                                        alertProgress.Value++;
                                                                                        alertProgress.Message = Resources.Settings_FeedbackAlert_AddingClipboardImage;
                                                                                    }
                                                                                }
                                                                                catch (Exception exception)
                                                                                {
                                                                                    if (Log.IsErrorEnabled)
                                                                                    {
                                                                                        Log.Error("FBACK Unable to attach the file for clipboard image: " + tempImageFile, exception);
                                                                                    }
                                                                                }
                                                                            }

                                                                            // 3: Check for files
                                                                            if (Log.IsDebugEnabled)
                                                                            {
                                                                                Log.Debug("FBACK Check for Files in Clipboard");
                                                                            }

                                                                            // With no file list the method returns here, so the
                                                                            // last progress step is not added.
                                                                            if (!Clipboard.ContainsFileDropList())
                                                                            {
                                                                                return artifacts;
                                                                            }

                                                                            StringCollection files = Clipboard.GetFileDropList();
                                                                            int count = 1;
                                                                            int totalCount = files.Count;

                                                                            // Each dropped path is listed as it is, with the
                                                                            // full path as its name, and it is not checked for
                                                                            // existence. The zip step decides later whether each
                                                                            // path can be packed.
                                                                            foreach (string filePath in files)
                                                                            {
                                                                                if (Log.IsDebugEnabled)
                                                                                {
                                                                                    Log.Debug($"{"FBACK"} Adding the clipboard {filePath} ({count}/{totalCount}) to artifact list");
                                                                                }

                                                                                artifacts.Add(
                                                                                    new FeedbackSubmissionArtifactModel
                                                                                    {
                                                                                        FilePath = filePath,
                                                                                        Name = filePath,
                                                                                        Token = string.Empty
                                                                                    });

                                                                                alertProgress.Message = string.Format(Resources.Settings_FeedbackAlert_AddingClipboardFileFileNumFileCount, count, totalCount);
                                                                                count++;
                                                                                // This check is outside any try block, so a
                                                                                // cancellation here ends the task as cancelled and
                                                                                // the upload stage stops.
                                                                                cancellationToken.ThrowIfCancellationRequested();
                                                                            }

                                                                            // The whole file list counts as one progress step,
                                                                            // however many files it holds.
                                                                            alertProgress.Value++;

                                                                            return artifacts;
                                                                        },
                                                                         cancellationToken);

            task.Start(taskScheduler);

            return task;
        }

        /// <summary>
        /// Looks in fixed places, in this order: the loader log under the Personal folder; the form
        /// server log and the add-in config next to the assembly's CodeBase folder; the first
        /// settings.mcx found anywhere under that folder's parent; the installer log in the temp
        /// folder; and the newest mapiutils log under the dl3 part of the assembly's Location.
        /// Everything runs inside one try block, so any exception, a cancellation included, ends
        /// the search and returns the artifacts found so far.
        /// </summary>
        private static Task<List<IFeedbackSubmissionArtifactModel>> GetLogFileArtifactsAsync(
            ProgressAlert alertProgress,
            CancellationToken cancellationToken)
        {
            return Task.Run(() =>
                            {
                                var artifacts = new List<IFeedbackSubmissionArtifactModel>();

                                try
                                {
                                    // 1: Check for the Add-in Express loader log
                                    if (Log.IsDebugEnabled)
                                    {
                                        Log.Debug("FBACK Search for the Add-in express loader log");
                                    }

                                    // Environment.SpecialFolder.Personal resolves to the user's
                                    // documents folder.
                                    string filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Add-in Express", AdxLoaderLogFilename);
                                    IFeedbackSubmissionArtifactModel artifact = CreateArtifactFromFile(filePath, "Add -in Express Loader Log");

                                    if (artifact != null)
                                    {
                                        if (Log.IsDebugEnabled)
                                        {
                                            Log.Debug("FBACK Adding the Add-in express loader log to artifact list");
                                        }

                                        artifacts.Add(artifact);

                                        alertProgress.Value++;
                                        alertProgress.Message = Resources.Settings_FeedbackAlert_PreparingAddInExpressLoaderLog;
                                        cancellationToken.ThrowIfCancellationRequested();
                                    }

                                    // 2: Check for the Evrania Form Server log
                                    if (Log.IsDebugEnabled)
                                    {
                                        Log.Debug("FBACK Search for the MsoFormServer log");
                                    }

                                    // CodeBase gives the assembly's load location in URI form.
                                    // Uri.LocalPath turns the directory part back into a
                                    // file-system path before file names are combined with it. The
                                    // three steps inside this block run only when that directory
                                    // is not blank.
                                    string assemblyFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase);
                                    if (!string.IsNullOrWhiteSpace(assemblyFolder))
                                    {
                                        assemblyFolder = new Uri(assemblyFolder).LocalPath;
                                        string msoFormServerLogFilepath = Path.Combine(assemblyFolder, MsoDllFormServerLogFilename);
                                        artifact = CreateArtifactFromFile(msoFormServerLogFilepath, "Evrania Form Server Log");

                                        if (artifact != null)
                                        {
                                            if (Log.IsDebugEnabled)
                                            {
                                                Log.Debug("FBACK Adding the MsoFormServer log to artifact list");
                                            }

                                            artifacts.Add(artifact);

                                            alertProgress.Value++;
                                            alertProgress.Message = Resources.Settings_FeedbackAlert_PreparingEvraniaFormServerLog;
                                            cancellationToken.ThrowIfCancellationRequested();
                                        }

                                        // 3: Check for the configuration log
                                        if (Log.IsDebugEnabled)
                                        {
                                            Log.Debug("FBACK Search for the Add-In Configuration log");
                                        }

                                        string addInConfigLogFilepath = Path.Combine(assemblyFolder, AddInConfigurationDllFile);
                                        artifact = CreateArtifactFromFile(addInConfigLogFilepath, "Add-in Configuration");

                                        if (artifact != null)
                                        {
                                            if (Log.IsDebugEnabled)
                                            {
                                                Log.Debug("FBACK Adding the Add-In Configuration log to artifact list");
                                            }

                                            artifacts.Add(artifact);

                                            alertProgress.Value++;
                                            alertProgress.Message = Resources.Settings_FeedbackAlert_PreparingAddInConfFile;
                                            cancellationToken.ThrowIfCancellationRequested();
                                        }

                                        // 4: Check for the settings.mcx file
                                        if (Log.IsDebugEnabled)
                                        {
                                            Log.Debug("FBACK Search for the settings.mcx file");
                                        }

                                        // Searches every folder below the parent of the assembly
                                        // folder and takes the first settings.mcx in the order
                                        // GetFiles returns. If access to any folder is denied, the
                                        // exception ends the whole search through the outer catch.
                                        var directoryInfo = new DirectoryInfo(assemblyFolder);
                                        if (directoryInfo.Parent != null)
                                        {
                                            FileInfo[] mcxFiles = directoryInfo.Parent.GetFiles(SettingsMcx, SearchOption.AllDirectories);
                                            if (mcxFiles.Any())
                                            {
                                                artifact = CreateArtifactFromFile(mcxFiles.First().FullName, "Settings.mcx");

                                                if (artifact != null)
                                                {
                                                    if (Log.IsDebugEnabled)
                                                    {
                                                        Log.Debug("FBACK Adding the settings.mcx file to artifact list");
                                                    }

                                                    artifacts.Add(artifact);

                                                    alertProgress.Value++;
                                                    alertProgress.Message = Resources.Settings_FeedbackAlert_PreparingSettingsMcx;
                                                    cancellationToken.ThrowIfCancellationRequested();
                                                }
                                            }
                                        }
                                    }

                                    // 5: Check for the installer log
                                    if (Log.IsDebugEnabled)
                                    {
                                        Log.Debug("FBACK Search for the installer log");
                                    }

                                    // The installer log is looked up in the temp folder of the
                                    // current user.
                                    string installerLogFilepath = Path.Combine(Path.GetTempPath(), InstallerLog);
                                    artifact = CreateArtifactFromFile(installerLogFilepath, "Installer Log");

                                    if (artifact != null)
                                    {
                                        if (Log.IsDebugEnabled)
                                        {
                                            Log.Debug("FBACK Adding the installer log to artifact list");
                                        }

                                        artifacts.Add(artifact);

                                        alertProgress.Value++;
                                        alertProgress.Message = Resources.Settings_FeedbackAlert_PreparingInstallerLog;
                                        cancellationToken.ThrowIfCancellationRequested();
                                    }

                                    // 6: Check for the MapiUtils log
                                    if (Log.IsDebugEnabled)
                                    {
                                        Log.Debug("FBACK Search for the Mapi Utils Log");
                                    }

                                    // Location, unlike CodeBase, gives the path of the file that
                                    // was actually loaded, which can be a copy under a dl3 folder.
                                    // The same variable is reused for this second path.
                                    assemblyFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                                    if (!string.IsNullOrWhiteSpace(assemblyFolder))
                                    {
                                        // Trim the path if it contains the 'dl3' folder (This is where VSTO writes its temp files)
                                        int dl3Index = assemblyFolder.IndexOf(VstoTempFolder, StringComparison.InvariantCulture);
                                        // Cuts the path just after the first "dl3" found. For
                                        // example, C:\Temp\assembly\dl3\a\b becomes
                                        // C:\Temp\assembly\dl3. When "dl3" is absent (index -1) or
                                        // sits at the very start (index 0), no search is made.
                                        if (dl3Index > 0)
                                        {
                                            assemblyFolder = assemblyFolder.Substring(0, dl3Index + VstoTempFolder.Length);

                                            var dirInfo = new DirectoryInfo(assemblyFolder);
                                            FileInfo[] utilsLogFiles = dirInfo.GetFiles(MapiUtilsLog, SearchOption.AllDirectories);
                                            if (utilsLogFiles.Any())
                                            {
                                                // The mapiutils.dll.log is written to whatever folder the executing assembly location is in.
                                                // There can be many instances of this file in the directory structure, so get all of them first, most recent first.
                                                List<FileInfo> logFiles = utilsLogFiles.OrderByDescending(file => file.LastWriteTime).ToList();

                                                // Pick the first in the list, because this is the most recent file write.
                                                artifact = CreateArtifactFromFile(logFiles.First().FullName, "Mapi Utils Log");

                                                if (artifact != null)
                                                {
                                                    if (Log.IsDebugEnabled)
                                                    {
                                                        Log.Debug("FBACK Adding the Mapi Utils Log to artifact list");
                                                    }

                                                    artifacts.Add(artifact);

                                                    alertProgress.Value++;
                                                    alertProgress.Message = Resources.Settings_FeedbackAlert_PreparingMapiUtils;
                                                    cancellationToken.ThrowIfCancellationRequested();
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (Exception exception)
                                {
                                    if (Log.IsErrorEnabled)
                                    {
                                        Log.Error("FBACK Unable to include additional artifacts", exception);
                                    }
                                }

                                return artifacts;
                            },
                            cancellationToken);
        }

        #region IDisposable & [Dispose()]

        /// <summary>
        /// Cancels any running send through the shared token source and then disposes that source.
        /// No finalizer calls this method.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// All of the work happens only when true is passed, and Dispose always passes true.
        /// </summary>
        private void Dispose(bool disposeUnmanaged)
        {
            if (disposeUnmanaged)
            {
                _cancellationTokenSource?.Cancel();
                _cancellationTokenSource?.Dispose();
            }
        }
        #endregion
    }
}
