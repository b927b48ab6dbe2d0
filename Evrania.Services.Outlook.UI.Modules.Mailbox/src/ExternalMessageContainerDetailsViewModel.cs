/*
 * Loads and shows the full details of one message when navigation targets the region named
 * ExternalRegion, exposing the result through Details and the load's progress or failure through
 * DetailsState for binding. OnNavigatedTo stores the MessageDetailsContext passed as a navigation
 * parameter. SetServiceContextAsync then cancels any earlier load and has SetDetailsAsync ask the
 * message service for the details under a fresh token. Each failure becomes a DetailsState value
 * instead of escaping. Losing the cloud connection clears the details, and regaining it repeats
 * the load for the stored context.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension.Server.Exceptions;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Events;
using Evrania.Services.Outlook.UI.Infrastructure.Models;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using System.ComponentModel.Composition;

namespace Evrania.Services.Outlook.UI.Modules.Mailbox.Views
{
  [Export(typeof (ExternalMessageContainerDetailsViewModel))]
  [PartCreationPolicy(CreationPolicy.NonShared)]
  public class ExternalMessageContainerDetailsViewModel : NavigationAwareViewModelBase
  {
    #region Backing Fields

    private static readonly ILog Log = Evrania.Logging.Log.Default.GetLogger<ExternalMessageContainerDetailsViewModel>();
    private IDataItemViewModel _details;
    private DataContainerStateNames _detailsState;
    /// <summary>
    /// Created up front so the first load and an early navigation away have a source to cancel;
    /// each load replaces it with a new one.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();

    #endregion Backing Fields

    #region Constructors

    [ImportingConstructor]
    public ExternalMessageContainerDetailsViewModel(IRegionManager regionManager, IEventAggregator eventAggregator,
      IServiceAgent service, IProfileService profileService, IMessageService messageService, IConnectivityService connectivityService)
      : base(regionManager, eventAggregator, service, profileService, null, connectivityService)
    {
      MessageService = messageService;
    }

    #endregion Constructors

    #region Service Context

    private IMessageService MessageService { get; }
    private MessageDetailsContext Context { get; set; }

    #endregion Service Context

    #region ViewModel Data

    public IList<IDataItemViewModel> SelectedListItems { get; set; }

    public IDataItemViewModel Details
    {
      get { return _details; }
      set { SetProperty(ref _details, value); }
    }
    public DataContainerStateNames DetailsState
    {
      get { return _detailsState; }
      set { SetProperty(ref _detailsState, value); }
    }

    #endregion ViewModel Data

    #region Navigate To/From

    protected override void OnNavigatedFrom(NavigationContext navigationContext)
    {
      if (navigationContext.NavigationService.Region.Name != "ExternalRegion")
      {
        return;
      }
      // Stops the pending load when leaving the region; the cancelled source is not replaced here,
      // since the next load creates its own.
      _cancellationTokenSource.Cancel();
    }

    protected override async void OnNavigatedTo(NavigationContext navigationContext)
    {
      if (navigationContext.NavigationService.Region.Name != "ExternalRegion")
      {
        return;
      }

      // Without a MessageDetailsContext parameter the previous Context is kept, so the last
      // message shown is loaded again; if none was ever set, SetServiceContextAsync does nothing.
      if (navigationContext != null && navigationContext.Parameters != null && navigationContext.Parameters["MessageDetailsContext"] != null)
      {
        Context = (MessageDetailsContext)navigationContext.Parameters["MessageDetailsContext"];
      }
      await SetServiceContextAsync();
    }

    private async Task SetServiceContextAsync()
    {
      try
      {
        if (Context != null)
        {
          // Cancelling the old source first means an earlier load still awaiting the service
          // throws OperationCanceledException at its next check instead of overwriting Details
          // with an older message.
          _cancellationTokenSource.Cancel();
          _cancellationTokenSource = new CancellationTokenSource();
          await SetDetailsAsync(Context.Item, _cancellationTokenSource.Token);
        }
      }
      catch (OperationCanceledException)
      {
        // attempt to cancel command
      }      
      catch (ServiceAgentDataNotFoundException exception)
      {
        // Each catch maps one kind of service failure to a DetailsState the view can show; a
        // cancelled load is swallowed and leaves DetailsState untouched.
        DetailsState = DataContainerStateNames.MessageNotFoundInArchive;
        if (Log.IsErrorEnabled)
        {
          Log.Error($"{nameof(ExternalMessageContainerDetailsViewModel)}.SetContextAsync - { exception.DisplayMessage }");
        }
      }
      catch (ServiceAgentDataExpiredException exception)
      {
        DetailsState = DataContainerStateNames.MessageExpired;
        if (Log.IsErrorEnabled)
        {
          Log.Error($"{nameof(ExternalMessageContainerDetailsViewModel)}.SetContextAsync - { exception.DisplayMessage }");
        }
      }
      catch (Exception exception) when (exception is ServiceAgentNoNetworkException ||
                                        exception is ServiceAgentCloudConnectionFailedException ||
                                        exception is ServiceAgentCloudCallFailedException ||
                                        exception is ServiceAgentServiceNotConnectedException)
      {
        DetailsState = DataContainerStateNames.CouldNotConnectToTheCloud;
        if (Log.IsErrorEnabled)
        {
          Log.Error($"{nameof(ExternalMessageContainerDetailsViewModel)}.SetContextAsync - { ((ServiceAgentException)exception).DisplayMessage }");
        }
      }
      catch (Exception exception)
      {
        // Any other failure becomes CommunicationError and, unlike the cases above, is logged only
        // at debug level, with the whole exception rather than a display message.
        DetailsState = DataContainerStateNames.CommunicationError;
        if (Log.IsDebugEnabled)
        {
          Log.Debug($"{nameof(ExternalMessageContainerDetailsViewModel)}.SetContextAsync - {exception}");
        }
      }
    }

    private async Task SetDetailsAsync(IDataItemViewModel item, CancellationToken cancellationToken)
    {
      try
      {
        // A null item returns without touching DetailsState or Details, so the view keeps whatever
        // it showed before.
        if (item == null) return;
        cancellationToken.ThrowIfCancellationRequested();

        DetailsState = DataContainerStateNames.Loading;

        var detailsItemViewModel = await MessageService.GetDetailsAsync(item, true, true, cancellationToken);
        // Checked again after the await so a load cancelled while the service call ran never
        // assigns Details or sets Loaded.
        cancellationToken.ThrowIfCancellationRequested();

        Details = detailsItemViewModel;
        DetailsState = DataContainerStateNames.Loaded;
      }
      catch (Exception)
      {
        throw;
      }
    }

    #endregion Navigate To/From

    protected override async void OnCloudConnectionStateChanged(object sender, ConnectionStateChangedEventArgs connectionStateChangedEventArgs)
    {
      // Comparing the nullable result with false and true separately means null event args match
      // neither branch and change nothing. For example, IsConnected false sets
      // CouldNotConnectToTheCloud and clears Details, while IsConnected true reloads the stored
      // Context.
      if (connectionStateChangedEventArgs?.IsConnected == false)
      {
        DetailsState = DataContainerStateNames.CouldNotConnectToTheCloud; ;
        Details = null;
      }
      else if (connectionStateChangedEventArgs?.IsConnected == true)
      {
        await SetServiceContextAsync();
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Cancels any pending load before the source is disposed.
        _cancellationTokenSource?.Cancel();
        _cancellationTokenSource?.Dispose();
      }
      base.Dispose(disposing);
    }
  }
}
