/*
 * Installs process-wide exception handlers that log failures and show an error dialog, and handles
 * add-in errors and fatal shutdown. It also opens the on-hold and online mailbox views according
 * to the current capabilities, writes gateway policy headers onto an outgoing mail item, and adds
 * secure message banners. Compose ribbon state is cached per inspector in
 * c_compose_ribbon_options. When an unsent mail inspector is deactivated, SaveComposeRibbonState
 * copies the live ribbon controls into that cache. RestoreComposeRibbonState later writes them
 * back, or resets them to defaults when no entry exists. SetGatewayPolicyHeaders reads the same
 * live ribbon selections, so it reflects whichever inspector's state was last restored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using AddinExpress.MSO;

using Exception = System.Exception;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Interop;
using AddinExpress.OL;

using Microsoft.Office.Core;
using Evrania.Logging;
using Evrania.Services.Outlook.AddIn;
using Evrania.Services.Outlook.AddIn.Common;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Outlook.Extension;
using Evrania.Services.Outlook.Extension.Server;
using Evrania.Services.Outlook.Extension.Server.Exceptions;
using Evrania.Services.Outlook.Extension.WindowsApi;
using Evrania.Services.Outlook.Framework;
using Evrania.Services.Outlook.Framework.Mapi;
using Evrania.Services.Outlook.Framework.OOM;
using Evrania.Services.Outlook.SmartCompose;
using Evrania.Services.Outlook.UI.Core;
using Evrania.Services.Outlook.UI.Infrastructure;
using Evrania.Services.Outlook.UI.Infrastructure.Services;
using Evrania.Services.Windows.Client;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Outlook.Extension.Capabilities;
using Evrania.Services.Outlook.Extension.Gateway;
using Evrania.Services.Outlook.Extension.Encryption;
using Evrania.Services.Outlook.Extension.Views;
using Evrania.Services.Outlook.Extension.WinFormsLegacy;
using Evrania.Services.Outlook.Extension.Archive;

namespace Evrania.Services.Outlook.AddIn
{
	using Outlook = Microsoft.Office.Interop.Outlook;
	using ServiceAgent = Evrania.Services.Outlook.Extension.Server.ServiceAgent;

	public partial class AddinModule : ADXAddinModule, IAddInAppUiEvents
	{
		/// <summary>
		/// Creates the container lazily on the first call and returns that same instance on every
		/// later call.
		/// </summary>
		public override IContainer GetContainer()
		{
			if( components == null )
			{
				components = new Container();
			}
			return components;
		}

		/// <summary>
		/// COM registration entry point; it only forwards the type to the Add-in Express
		/// registration routine.
		/// </summary>
		[ComRegisterFunction]
		public static void AddinRegister( Type t )
		{
			ADXRegister( t );
		}

		/// <summary>
		/// COM unregistration counterpart of AddinRegister; it forwards the type to the Add-in
		/// Express unregistration routine.
		/// </summary>
		[ComUnregisterFunction]
		public static void AddinUnregister( Type t )
		{
			ADXUnregister( t );
		}


		/// <summary>
		/// Runs once per AppDomain, before the type is first used, so the handlers below are in
		/// place before any add-in code can fail.
		/// </summary>
		static AddinModule()
		{
			var pname = Process.GetCurrentProcess().ProcessName;
			// Case-sensitive prefix check, so a process named "OUTLOOK" matches and any other host
			// process keeps its own exception mode.
			var isOutlookProcess = pname.StartsWith( "OUTLOOK" );
			if( isOutlookProcess )
			{

				// CatchException sends WinForms UI-thread exceptions to
				// Application.ThreadException instead of the default dialog.
				// Application.SetUnhandledExceptionMode throws if the thread has already created
				// windows.
				Application.SetUnhandledExceptionMode( UnhandledExceptionMode.CatchException );
			}

			// These subscriptions are made in every host process, not only Outlook.
			Application.ThreadException += ApplicationThreadException;
			AppDomain.CurrentDomain.UnhandledException += CurrentDomainUnhandledException;

			System.Threading.Tasks.TaskScheduler.UnobservedTaskException += TaskUnobservedException;
		}

		/// <summary>
		/// Logs the faulted task's exception, shows the error dialog, then calls SetObserved so the
		/// runtime does not escalate the unobserved exception under the process's policy.
		/// </summary>
		private static void TaskUnobservedException( object sender, UnobservedTaskExceptionEventArgs e )
		{
			log.Error( "Unobserved Task Exception.", e );
			LogInnerException( e.Exception );
			ProcessUiException( e.Exception );
			e.SetObserved();
		}


		/// <summary>
		/// ExceptionObject need not be an Exception. In that case the cast yields null,
		/// LogInnerException returns at once and ProcessUiException logs but shows no dialog.
		/// </summary>
		private static void CurrentDomainUnhandledException( object sender, UnhandledExceptionEventArgs e )
		{
			log.Error( "Domain Unhandled Exception: {0}. IsTerminating: {1}", e.ExceptionObject, e.IsTerminating );
			var exception = e.ExceptionObject as Exception;

			LogInnerException( exception );
			ProcessUiException( exception );
		}

		/// <summary>
		/// Logs every nested InnerException but not the outer one, which callers have already
		/// logged. For example, A wrapping B wrapping C logs B then C. The out-of-memory check then
		/// looks only at the outer exception.
		/// </summary>
		static void LogInnerException( Exception e )
		{
			if( e == null )
			{
				return;
			}

			for( var innerException = e.InnerException; innerException != null; innerException = innerException.InnerException )
			{
				log.Error( "Inner exception.", innerException );
			}
			LogOutOfMemoryException( e );
		}

		private static void ApplicationThreadException( object sender, ThreadExceptionEventArgs e )
		{
			ProcessUiException( e.Exception );
		}

		/// <summary>
		/// Takes over only when the Add-in Express error carries an inner exception; setting
		/// Handled stops the library's own handling. Errors without an inner exception are left
		/// unhandled here.
		/// </summary>
		private void AddinModule_OnError( ADXErrorEventArgs e )
		{
			if( e.ADXError != null && e.ADXError.InnerException != null )
			{
				var innerEx = e.ADXError.InnerException;

				ProcessUiException( innerEx );
				e.Handled = true;
			}
		}

		/// <summary>
		/// Logs even a null exception before returning. InvalidComObjectException is only logged,
		/// with no dialog, because COM objects can become detached at runtime. Every other
		/// exception is written to the memory log and shown to the user with Yes/No buttons.
		/// </summary>
		static void ProcessUiException( Exception ex )
		{
			log.Fatal( "Unhandled UI Exception:", ex );
			LogToMemory( "Unhandled UI Exception" );

			if( ex == null )
			{
				return;
			}

			if( ex is InvalidComObjectException )
			{
				log.Error( "Unhandled COM Object Exception:", ex );
				LogToMemory( "Unhandled COM Object Exception:" + ex );
				return;
			}

			LogToMemory( ex.ToString() );

			BootstrapperFactory.Instance.WindowService.ShowError( Resources.ProductName, Resources.FatalError, ex, ConfirmationButtons.YesNo );
		}

		/// <summary>
		/// Shuts the add-in down after an unrecoverable error: it re-enables UI scheduling, strips
		/// every capability, shows a message and calls ShutdownOnError. Any failure during this
		/// sequence is only logged, so the method never throws.
		/// </summary>
		private void FatalErrorExit( Exception exception )
		{
			if( log.IsDebugEnabled )
			{
				log.Error( "fatal exit", exception );
			}
			try
			{
				LogOutOfMemoryException( exception );
				if( log.IsDebugEnabled )
				{
					log.Debug( "updating status panel" );
				}
				var notifiedException = exception as INotifiedException;
				// The UI context is initialised and the scheduler unpaused before the capability
				// updates below, which run through the UI scheduler.
				UiScheduler.InitializeUiContext();
				UiScheduler.Paused = false;

				// Uses the generic "exited unexpectedly" text unless the exception implements
				// INotifiedException, in which case its AlertMessage is shown instead.
				var message = Resources.EvraniaServicesForOutlookExitedUnexpectedly;
				if( notifiedException != null )
				{
					message = notifiedException.AlertMessage;
				}
				// Passing the empty capability set hides every capability except help, then
				// applies that empty set as the current one.
				HideAllCapabilitiesExceptHelp( ExtensionCapabilities.Empty );
				UpdateCapabilities( ExtensionCapabilities.Empty );


				// Stays IntPtr.Zero when there is no explorer or the lookup throws; the dialog is
				// then shown without an owner window.
				var owner = IntPtr.Zero;
				try
				{
					owner = AddInApplication.Instance.Utils.GetCurrentExplorerHandle()?.Handle ?? IntPtr.Zero;
				}
				catch( Exception )
				{
					if( log.IsDebugEnabled )
					{
						log.Debug( "FatalErrorExit(): Could not get Explorer handle." );
					}
				}

				BootstrapperFactory.Instance.WindowService.ShowError( Resources.ProductName, message, owner, null, ConfirmationButtons.YesNo );
				_app.ShutdownOnError();
				if( log.IsDebugEnabled )
				{
					log.Debug( "fatal eror exit complete" );
				}
			}
			catch( Exception ex )
			{
				log.Error( "unexpected error on fatal exit", ex );
			}
		}

		/// <summary>
		/// Acts only on OutOfMemoryException. It adds the device environment details to the log to
		/// help diagnose memory pressure.
		/// </summary>
		private static void LogOutOfMemoryException( Exception ex )
		{
			if( !( ex is OutOfMemoryException ) )
			{
				return;
			}

			var environmentDetails = DeviceInformation.GetEnvironmentDetails();
			log.Error( $"Out of Memory Exception. {ex.Message}\nCurrent Environment Details\n{environmentDetails}\n" );
		}
		#region ActivateView

		/// <summary>
		/// Does nothing unless ValidateServiceStatus passes and at least one on-hold capability is
		/// enabled.
		/// </summary>
		private void DisplayOnHoldItems( OnHoldType view, AnalyticEvents analyticEvents )
		{
			if( ValidateServiceStatus( true ) )
			{
				TrackEvent( analyticEvents );

				var personalEnabled = CurrentCapabilities.IsEnabled( Capability.Gateway_OnHoldItems_Personal );
				var moderatedEnabled = (CurrentCapabilities.IsEnabled( Capability.Gateway_OnHoldItems_Moderated ));

				if( !moderatedEnabled && !personalEnabled )
				{
					if( log.IsErrorEnabled )
					{
						log.Error( "DisplayOnHoldItems: Both personal and moderated CAPS are disabled." );
					}
					return;
				}

				// The personal view is chosen only when it is requested and its capability is
				// enabled. Any other case opens the moderator view. For example, Personal
				// requested with only the moderated capability on opens the moderator view.
				var holdDisplay = view == OnHoldType.Personal && personalEnabled ? MenuNames.OnHoldItemsPersonal : MenuNames.OnHoldItemsModerator;

				BootstrapperFactory.Instance.ActivateView( holdDisplay, NavigationEventSource.Ui );
			}
		}

		/// <summary>
		/// Only the case where both mailbox capabilities are off is rejected. The view is then
		/// picked purely from the requested source, without checking that source's own capability.
		/// </summary>
		private void DisplayOnlineMailbox( OnlineSource view )
		{
			if( ValidateServiceStatus( true ) )
			{
				var inboxEnabled = CurrentCapabilities.IsEnabled( Capability.Continuity_Mailbox_ReceivedItems );
				var sentitemsEnabled = CurrentCapabilities.IsEnabled( Capability.Continuity_Mailbox_SentItems );

				if( !inboxEnabled && !sentitemsEnabled )
				{
					if( log.IsErrorEnabled )
					{
						log.Error( "DisplayOnlineMailbox: Both inbox and sentitems CAPS are disabled." );
					}

					return;
				}

				var mailboxToDisplay = view == OnlineSource.Inbox ? MenuNames.OnlineInbox : MenuNames.OnlineSentItems;

				BootstrapperFactory.Instance.ActivateView( mailboxToDisplay, NavigationEventSource.Ui );
			}
		}
		#endregion ActivateView

		#region Policies

		/// <summary>
		/// Opens the item through SafeMailItem and clears both the secure message policy and the
		/// spooler headers, so a resend does not keep stale directives.
		/// </summary>
		private void ClearGatewayPolicyHeaders( Outlook.MailItem mailitem )
		{
			using( var safeMailItem = new SafeMailItem( AddInApplication.Instance.Profile, mailitem, true ) )
			{
				safeMailItem.SecureMessagePolicy = null;
				safeMailItem.ResetSmtpSpoolerHeaders();
			}
		}

		/// <summary>
		/// Returns true only when policy directives were written to the item. Headers are cleared
		/// first, so a false return after that point leaves the item without gateway headers. A few
		/// argument errors are rethrown to the caller; every other failure is logged and returns
		/// false.
		/// </summary>
		private bool SetGatewayPolicyHeaders( Outlook.MailItem mailitem )
		{
			if( !CurrentCapabilities.IsEnabled( Capability.Gateway_Transport ) )
			{
				if( log.IsDebugEnabled )
				{
					log.Debug( "{0}: SetGatewayPolicyHeaders: No policies will be applied as ENABLE_GATEWAY_TRANSPORT is disabled.", "GPD" );
				}

				return false;
			}

			bool isSet;

			try
			{
				ClearGatewayPolicyHeaders( mailitem );
				// The encryption policy, stationery, document and strip-link choices are all read
				// from the live ribbon controls. The ribbon must therefore hold this compose
				// window's state when the method runs.
				var encryptionPolicyId = GetSelectedSecureMessagePolicy();
				string senderAddress = null;
				// When the service returns no McInfo, nothing is written and the method returns
				// false.
				var status = ServiceAgent.Instance.McInfo;
				if( status != null )
				{
					var accountCode = status.AccountCode;
					// A blank account code from the service falls back to the local environment's
					// code, which may also be null.
					if( string.IsNullOrWhiteSpace( accountCode ) )
					{
						if( log.IsDebugEnabled )
						{
							log.Debug( "{0}: SetGatewayPolicyHeaders: Service did not return an account code. Attempting to use the account code from local user environment.", "GPD" );
						}

						accountCode = ServiceAgent.Instance.Environment?.AccountCode;
					}

					var policies = new GatewayPolicies( accountCode,
														encryptionPolicyId,
														GetSelectedRadioMenuTag( ui_mailitem_ribbon_compose_gateway_stationary_default ),
														GetSelectedRadioMenuTag( ui_mailitem_ribbon_compose_gateway_documents_default ),
														GetButtonPressedStateTag( ui_mailitem_ribbon_compose_gateway_striplink ),
														new RsaEncryptionManager() );
					string resolvedExchangeSender = null;

					using( var safeMailItem = new SafeMailItem( AddInApplication.Instance.Profile, mailitem, true ) )
					{
						// Sender resolution has three cases. With no representing sender, the
						// service mailbox name is used. For Exchange, the resolved Exchange user
						// is used, and the raw address is kept only for the error message.
						// Otherwise the representing sender's address is used.
						if( safeMailItem.RepresentingSender == null )
						{
							senderAddress = status.MailboxName;
						}
						else if( safeMailItem.IsExchange )
						{
							resolvedExchangeSender = safeMailItem.RepresentingSender.Address;
							senderAddress = safeMailItem.ResolvedExchangeUser;
						}
						else
						{
							senderAddress = safeMailItem.RepresentingSender.Address;
						}
					}

					if( !policies.HasAnyPolicy )
					{
						if( log.IsDebugEnabled )
						{
							log.Debug( "{0}: SetGatewayPolicyHeaders: No user-selected policies were found.", "GPD" );
						}
						return false;
					}

					// The null ParamName on this exception is what lets the second catch filter
					// rethrow it to the caller instead of swallowing it.
					if( senderAddress == null )
					{
						log.Error( $"Secure Messaging failed, could not resolve mailbox address from ldap name {resolvedExchangeSender}" );
						throw new ArgumentNullException( null, $"Secure Messaging failed, couldn't resolve your email address." );
					}
					policies.MailBoxAddress = senderAddress;

					// Persists the item before a second SafeMailItem wrapper is opened to write
					// the directives.
					mailitem.Save();




					using( var safeMailItem = new SafeMailItem( AddInApplication.Instance.Profile, mailitem, true ) )
					{
						safeMailItem.SetGatewayPolicyDirectives( policies );

						// Under CCMv2, the policy object is looked up by EncryptionId in the app's
						// policy list. An id with no match leaves SecureMessagePolicy null, which
						// is logged below.
						if( CurrentCapabilities.IsEnabled( Capability.GatewayTransportCCMV2 ) )
						{
							if( policies.HasSecureMessaging )
							{
								safeMailItem.SecureMessagePolicy =
									_app.SecureMessagePolicies.FirstOrDefault( pol => pol.Id == policies.EncryptionId );
							}
							else
							{
								safeMailItem.SecureMessagePolicy = null;
							}
							if( safeMailItem.SecureMessagePolicy != null )
							{
								if( log.IsDebugEnabled )
								{
									log.Debug( "{0}: SetGatewayPolicyHeaders: SecureMessagePolicy ID = {1}.", "GPD", safeMailItem.SecureMessagePolicy.Id );
								}
							}
							else if( log.IsDebugEnabled )
							{
								log.Debug( "{0}: SetGatewayPolicyHeaders: Policy set does not conatin a SecureMessagePolicy.", "GPD" );
							}
						}
						else if( log.IsDebugEnabled )
						{
							log.Debug( "{0}: SetGatewayPolicyHeaders: No SecureMessagePolicy will be applied as ENABLE_GATEWAY_TRANSPORT_CCM_V2 is disabled.", "GPD" );
						}
					}

					// Saves again so the directives and policy written above are persisted on the
					// item.
					mailitem.Save();

					isSet = true;
				}
				else
				{
					isSet = false;
				}
			}
			catch( ArgumentNullException ex ) when( ex.ParamName == GatewayPolicies.AccountCodeParamName )
			{
				// An ArgumentNullException for the account-code parameter propagates to the
				// caller. These ArgumentNullException clauses must stay ahead of the
				// ArgumentException clauses, because ArgumentNullException derives from
				// ArgumentException.
				throw;
			}
			catch( ArgumentNullException argV ) when( argV.ParamName == null )
			{
				// A null ParamName matches the unresolved-sender exception thrown above, so that
				// user-facing failure propagates.
				throw;
			}
			catch( ArgumentNullException ex )
			{
				// Any other null-argument failure is treated as a soft failure: it is logged and
				// no directives are reported as set.
				if( log.IsErrorEnabled )
				{
					log.Error( "{0}: failed to add gateway policy directives ", "GPD", ex );
				}
				return false;
			}
			catch( ArgumentException argV ) when( argV.ParamName == GatewayPolicies.GatewayPolicyParamName )
			{
				// An ArgumentException naming the gateway policy parameter propagates; every other
				// ArgumentException is logged and returns false.
				throw;
			}
			catch( ArgumentException ex )
			{
				if( log.IsErrorEnabled )
				{
					log.Error( "{0}: failed to add gateway policy directives ", "GPD", ex );
				}
				return false;
			}
			catch( Exception ex )
			{
				if( log.IsErrorEnabled )
				{
					log.Error( "{0}: failed to add gateway policy directives ", "GPD", ex );
				}
				return false;
			}

			return isSet;
		}

		#endregion Policies

		#region Ribbon State

		#region Ribbon State Caching

		// when an inspector without a cached state is opened, set encryption to none,
		// stationary and documents to their defaults and strip link to not-pressed.
		// on each subsequent compose-open do a lookup based on inspector identifier to set the
		// ribbons the same as they were when that compose window was last deactivated.
		//
		// when a compose is deactivated, store the current ribbon setting in the collection.
		//
		// The method for checking "should we cache ribbon state" accounts for both LFS and GPD.
		private bool IsRibbonStateCacheEnabled => CurrentCapabilities.IsEnabled( Capability.Gateway_Transport )
												  || CurrentCapabilities.IsEnabled( Capability.Application_LargeFileSend );


		/// <summary>
		/// Resets the shared ribbon controls to their defaults: no secure policy, default
		/// stationery and documents, and strip link unpressed. It adds nothing to the cache; an
		/// entry appears only when SaveComposeRibbonState runs. The form region is hidden only when
		/// an inspector is supplied.
		/// </summary>
		private void AddNewInspectorRibbonState( Outlook.Inspector inspector = null )
		{
			if( !IsRibbonStateCacheEnabled )
			{
				return;
			}

			SetSelectedSecureMessagePolicy( ui_mailitem_ribbon_compose_gateway_send_secure_none.Description,
											ui_mailitem_ribbon_compose_gateway_send_secure_none.Caption,
											string.Empty,
											string.Empty );

			UpdateMutuallyExclusiveMenuStates( MutuallyExclusiveMenuSelected.None, false );

			SetSelectedRadioMenu( ui_mailitem_ribbon_compose_gateway_stationary_default, ui_mailitem_ribbon_compose_gateway_stationary_default.Id, null );
			SetSelectedRadioMenu( ui_mailitem_ribbon_compose_gateway_documents_default, ui_mailitem_ribbon_compose_gateway_documents_default.Id, null );
			SetButtonPressedStateTag( ui_mailitem_ribbon_compose_gateway_striplink, null );
			if( inspector != null )
			{
				ShowInspectorFormRegion( false, InspectorRegionMode.Default, inspector );
			}
		}

		/// <summary>
		/// Returns -1 when caching is off; otherwise it drops the inspector's entry and returns how
		/// many cached inspectors remain.
		/// </summary>
		private int RemoveRibbonState( Outlook.Inspector inspector )
		{
			if( !IsRibbonStateCacheEnabled )
			{
				return -1;
			}

			var inspectorid = _app.Utils.GetInspectorIdentifier( inspector );
			c_compose_ribbon_options.Remove( inspectorid );
			return c_compose_ribbon_options.Count;

		}

		/// <summary>
		/// Returns the policy id cached in the ribbon state of the given inspector, if any.
		/// </summary>
		private int? GetPolicyIdFromRibbonState( Outlook.Inspector inspector, string policy )
		{
			// Returns null when caching is off, when the inspector has no cached entry, or when
			// the stored value is not an integer. For example, "42" yields 42, while an empty or
			// non-numeric value yields null.
			if( !IsRibbonStateCacheEnabled )
			{
				return null;
			}

			var inspectorId = _app.Utils.GetInspectorIdentifier( inspector );

			if( !c_compose_ribbon_options.ContainsKey( inspectorId ) )
			{
				return null;
			}

			var gpdState = c_compose_ribbon_options.SafeGetValue( inspectorId, policy );

			if( !int.TryParse( gpdState, out int policyId ) )
			{
				return null;
			}

			return policyId;
		}

		/// <summary>
		/// Returns the SmPolicyId
		/// </summary>
		private string RestoreSecureMessageState( string inspectorid )
		{
			// Has three outcomes. A blank stored id and an id missing from the app's policy list
			// both fall back to the "none" option, and policy stays null for the text generators.
			// A matching id keeps that id and uses the policy's description as the text. The
			// returned id is compared against the "none" option's Description in
			// RestoreAdxFormRegion.
			string policyId;
			string policyText;
			SecureMessagePolicy policy = null;

			// Restore currently selected secure message policy. The API does a local lookup based on
			// id in the case of a valid secure message policy Id to get the corresponding string being
			// used for text description.

			// grab the policy id from the existing data...
			var tmpPolicyId = c_compose_ribbon_options.SafeGetValue( inspectorid, GpdEncryptionPolicy );

			if( !string.IsNullOrWhiteSpace( tmpPolicyId ) )
			{
				policy = _app.SecureMessagePolicies.FirstOrDefault( i => i.Id == tmpPolicyId );

				// if there's no match then ensure we use the default send secure option.
				if( policy == null )
				{
					policyId = ui_mailitem_ribbon_compose_gateway_send_secure_none.Description;
					policyText = ui_mailitem_ribbon_compose_gateway_send_secure_none.Caption;
				}
				else
				{
					policyId = tmpPolicyId;
					policyText = policy.Description;
				}
			}
			else
			{
				// ensure we use the default send secure option.
				policyId = ui_mailitem_ribbon_compose_gateway_send_secure_none.Description;
				policyText = ui_mailitem_ribbon_compose_gateway_send_secure_none.Caption;
			}

			// ensure state is set for when ribbon is used prior to compose opened
			SetSelectedSecureMessagePolicy( policyId,
											policyText,
											SecureMessagePolicyTextGenerator.GetSecureMessagePolicyExpiryText( policy ),
											SecureMessagePolicyTextGenerator.GetSecureMessagePolicyReadReceiptText( policy ) );

			// Restores whether the secure menu was enabled when this window's state was saved.
			SetMenuEnabledStateTag( ui_mailitem_ribbon_compose_gateway_secure_menu, c_compose_ribbon_options.SafeGetValue( inspectorid, SmEnabled ) );

			return policyId;
		}

		/// <summary>
		/// Reads the live ribbon controls, so it must run after they are restored. The flags
		/// combine: LFR pressed plus a real secure policy shows Default|LfrFormRegion|Banner. With
		/// nothing active, the region is hidden.
		/// </summary>
		private void RestoreAdxFormRegion( Outlook.Inspector inspector, string smPolicyId )
		{
			var lfrEnabled = ui_mailitem_ribbon_compose_request_lfr.Pressed;
			var lfsEnabled = ui_mailitem_ribbon_compose_toggle_lfs.Pressed;
			// The banner counts only when the secure menu is enabled and the policy is something
			// other than the "none" option.
			var smEnabled = ui_mailitem_ribbon_compose_gateway_secure_menu.Enabled && smPolicyId != ui_mailitem_ribbon_compose_gateway_send_secure_none.Description;

			if( lfrEnabled || lfsEnabled || smEnabled )
			{
				var showOptions = InspectorRegionMode.Default;
				if( lfrEnabled )
				{
					showOptions |= InspectorRegionMode.LfrFormRegion;
				}
				if( lfsEnabled )
				{
					showOptions |= InspectorRegionMode.LfsFormRegion;
				}
				if( smEnabled )
				{
					showOptions |= InspectorRegionMode.Banner;
				}
				ShowInspectorFormRegion( true, showOptions, inspector );
			}
			else
			{
				ShowInspectorFormRegion( false, InspectorRegionMode.Default, inspector );
			}
		}

		/// <summary>
		/// Loads the saved ribbon (which was previous saved via SaveComposeRibbonState) into the current email window defined by the provided Outlook inspector and ribbon control on the ADX Ribbon.
		/// </summary>
		/// <param name="inspector">The Outlook inspector.</param>
		private void RestoreComposeRibbonState( Outlook.Inspector inspector )
		{
			// With caching off, the ribbon keeps whatever state it already has.
			if( !IsRibbonStateCacheEnabled )
			{
				return;
			}

			var inspectorid = _app.Utils.GetInspectorIdentifier( inspector );

			// A window with no cached entry is reset to defaults and its form region hidden
			// instead of being restored.
			if( !( c_compose_ribbon_options.ContainsKey( inspectorid ) ) )
			{
				AddNewInspectorRibbonState( inspector );
				return;
			}

			if( log.IsDebugEnabled )
			{
				log.Debug( "RIBBON: RestoreComposeRibbonState: {0}", inspectorid );
			}

			// Secure message state is restored first because its returned policy id drives the
			// banner decision in RestoreAdxFormRegion.
			var policyId = RestoreSecureMessageState( inspectorid );


			// Stationery and documents fall back to their default menu ids when no value was
			// cached.
			SetSelectedRadioMenu( ui_mailitem_ribbon_compose_gateway_stationary_default, c_compose_ribbon_options.SafeGetValue( inspectorid, GpdStationaryPolicy, ui_mailitem_ribbon_compose_gateway_stationary_default.Id ), null );
			SetSelectedRadioMenu( ui_mailitem_ribbon_compose_gateway_documents_default, c_compose_ribbon_options.SafeGetValue( inspectorid, GpdDocumentPolicy, ui_mailitem_ribbon_compose_gateway_documents_default.Id ), null );
			SetButtonPressedStateTag( ui_mailitem_ribbon_compose_gateway_striplink, c_compose_ribbon_options.SafeGetValue( inspectorid, GpdStripLinkPolicy ) );

			SetButtonPressedStateTag( ui_mailitem_ribbon_compose_request_lfr, c_compose_ribbon_options.SafeGetValue( inspectorid, LfrPressed ) );
			SetButtonEnabledStateTag( ui_mailitem_ribbon_compose_request_lfr, c_compose_ribbon_options.SafeGetValue( inspectorid, LfrEnabled ) );

			SetButtonPressedStateTag( ui_mailitem_ribbon_compose_toggle_lfs, c_compose_ribbon_options.SafeGetValue( inspectorid, LfsPressed ) );
			SetButtonEnabledStateTag( ui_mailitem_ribbon_compose_toggle_lfs, c_compose_ribbon_options.SafeGetValue( inspectorid, LfsEnabled ) );

			SetButtonEnabledStateTag( ui_mailitem_ribbon_compose_lfs_attach, c_compose_ribbon_options.SafeGetValue( inspectorid, LfsAttachEnabled ) );

			SetButtonPressedStateTag( ui_mailitem_ribbon_compose_toggle_smart_compose, c_compose_ribbon_options.SafeGetValue( inspectorid, SmartComposePressed ) );

			// Must stay last: the region decision reads the pressed and enabled states restored
			// just above.
			RestoreAdxFormRegion( inspector, policyId );
		}

		/// <summary>
		/// Saves the current ribbon state of the email window defined by the provided Outlook inspector into the ribbon state cache.
		/// </summary>
		/// <param name="inspector">The Outlook inspector.</param>
		private void SaveComposeRibbonState( Outlook.Inspector inspector )
		{
			// Caching applies only while gateway transport or large file send is enabled.
			if( !IsRibbonStateCacheEnabled )
			{
				return;
			}

			var inspectorid = _app.Utils.GetInspectorIdentifier( inspector );
			if( log.IsDebugEnabled )
			{
				log.Debug( "RIBBON: SaveComposeRibbonState: {0}", inspectorid );
			}

			// Writes the same keys that RestoreComposeRibbonState reads, overwriting any earlier
			// values for this inspector. A new ribbon setting needs a matching line in both
			// methods.
			c_compose_ribbon_options[inspectorid, GpdEncryptionPolicy] = GetSelectedSecureMessagePolicyTag();
			c_compose_ribbon_options[inspectorid, SmEnabled] = GetMenuEnabledStateTag( ui_mailitem_ribbon_compose_gateway_secure_menu );

			c_compose_ribbon_options[inspectorid, GpdStationaryPolicy] = GetSelectedRadioMenuTag( ui_mailitem_ribbon_compose_gateway_stationary_default );
			c_compose_ribbon_options[inspectorid, GpdDocumentPolicy] = GetSelectedRadioMenuTag( ui_mailitem_ribbon_compose_gateway_documents_default );
			c_compose_ribbon_options[inspectorid, GpdStripLinkPolicy] = GetButtonPressedStateTag( ui_mailitem_ribbon_compose_gateway_striplink );

			c_compose_ribbon_options[inspectorid, LfrEnabled] = GetButtonEnabledStateTag( ui_mailitem_ribbon_compose_request_lfr );
			c_compose_ribbon_options[inspectorid, LfrPressed] = GetButtonPressedStateTag( ui_mailitem_ribbon_compose_request_lfr );
			c_compose_ribbon_options[inspectorid, LfsEnabled] = GetButtonEnabledStateTag( ui_mailitem_ribbon_compose_toggle_lfs );
			c_compose_ribbon_options[inspectorid, LfsPressed] = GetButtonPressedStateTag( ui_mailitem_ribbon_compose_toggle_lfs );
			c_compose_ribbon_options[inspectorid, LfsAttachEnabled] = GetButtonEnabledStateTag( ui_mailitem_ribbon_compose_lfs_attach );

			c_compose_ribbon_options[inspectorid, SmartComposePressed] = GetButtonPressedStateTag( ui_mailitem_ribbon_compose_toggle_smart_compose );
		}
		#endregion Ribbon State Caching
		#endregion Ribbon State

		#region Secure Messaging

		/// <summary>
		/// Acts only on secure messages. HTML and rich text bodies get the HTML banner; every other
		/// body format, including plain text, gets the text banner.
		/// </summary>
		private void ApplySecureMessageBanner( Outlook.MailItem mailItem )
		{
			using( var safeMailItem = new SafeMailItem( AddInApplication.Instance.Profile, mailItem, true ) )
			{
				if( safeMailItem.IsSecureMessage )
				{
					var bodyformat = safeMailItem.BodyFormat;
					switch( bodyformat )
					{
						case Outlook.OlBodyFormat.olFormatHTML:
						case Outlook.OlBodyFormat.olFormatRichText: // rich text has both plain text and html, so, prefer html.
							AddHtmlBanner( safeMailItem );
							break;
						default:
							AddTextBanner( safeMailItem );
							break;
					}
				}
			}
		}


		/// <summary>
		/// Prepends the banner to the plain text body and leaves the rest of the body unchanged.
		/// </summary>
		private void AddTextBanner( SafeMailItem mi )
		{
			if( log.IsDebugEnabled )
			{
				log.Debug( "{0}: Adding text banner for secure message ... ", "CCM" );
			}

			var banner = GetBannerText( BodyType.PlainText );

			mi.PlainTextBody = banner + mi.PlainTextBody;
		}


		/// <summary>
		/// Inserts the banner just after the '&gt;' that closes the first "&lt;body" tag. For
		/// "&lt;html&gt;&lt;body class=x&gt;Hi", the '&gt;' is at index 19, so the banner goes in
		/// at 20, before "Hi". Without a body tag, the search runs from index 0 and the banner
		/// follows the first '&gt;'. Unlike the text path, this path adds nothing when the service
		/// is not functional.
		/// </summary>
		private void AddHtmlBanner( SafeMailItem mi )
		{
			const string startTag = "<body";
			var htmlBody = mi.HtmlBody;

			if( ServiceAgent.IsFunctional == false )
			{
				return;
			}

			if( log.IsDebugEnabled )
			{
				log.Debug( "{0}: Adding html banner for secure message... ", "CCM" );
			}

			var pos = htmlBody.IndexOf( startTag, StringComparison.InvariantCultureIgnoreCase );
			pos = htmlBody.IndexOf( ">", pos + 1, StringComparison.InvariantCultureIgnoreCase );

			var banner = GetBannerText( BodyType.Html );
			var newHtmlBody = htmlBody.Insert( pos + 1, banner );
			mi.HtmlBody = newHtmlBody;
		}



		/// <summary>
		/// Returns an empty string when the service is not functional or the option's value is null
		/// or empty.
		/// </summary>
		private string GetSettingValue( string settingName )
		{
			if( ServiceAgent.IsFunctional )
			{
				var environment = ServiceAgent.Instance.Environment;

				var result = environment.RawOptions[settingName];
				if( !string.IsNullOrEmpty( result ) )
				{
					return result;
				}
			}

			return string.Empty;
		}
		/// <summary>
		/// Uses the HTML or plain-text setting name by body type and returns the configured value.
		/// The built-in text below is used when the setting is empty.
		/// </summary>
		private string GetDefaultBannerText( BodyType bodyType )
		{
			var setting = bodyType == BodyType.Html ? "sm.banner.html" : "sm.banner.plain";
			var result = GetSettingValue( setting );



			if( !string.IsNullOrEmpty( result ) )
			{
				return result;
			}



			return bodyType == BodyType.Html
					   ?
					   @"<div class=""mc-sm-hide""><div style=""color:#000000; font-size:12px; text-align:left; font-family:Helvetica, Arial, sans-serif;""><strong>Evrania Secure Message - Highly Sensitive Content</strong><br/>" +
					   @"Maintain message security by replying via the Evrania Secure Messaging web app, or selecting the 'Send Secure' option in Evrania for Mac or Evrania for Outlook.</div><hr></div>"
					   : "Evrania Secure Message - Highly Sensitive Content " + "\n" + "Maintain message security by replying via the Evrania Secure Messaging web app, or selecting the 'Send Secure' option in Evrania for Mac or Evrania for Outlook.\r\n\r\n";
		}

		/// <summary>
		/// Delegates entirely to GetDefaultBannerText, which does both the settings lookup and the
		/// fallback.
		/// </summary>
		private string GetBannerText( BodyType bodyType )
		{
			// If the user has specified a custom setting in the options, use
			// that, otherwise default to the built-in banner.

			return GetDefaultBannerText( bodyType );

		}
		#endregion

		// ReSharper disable once SuggestBaseTypeForParameter
		private Outlook.Inspector GetEventInspector( object inspectorFromEvent )
		{

			// Non-Inspector values yield null instead of throwing; logged failures also return
			// null.
			try
			{
				return inspectorFromEvent as Outlook.Inspector;
			}
			catch( Exception e )
			{
				if( log.IsErrorEnabled )
				{
					log.Error( "GetEventInspector, exception ", e );
				}
			}

			return null;

		}
		/// <summary>
		/// Ignores events until the app has started and skips anything that is not a mail item.
		/// Only unsent mail has its ribbon state saved. The finally block releases the CurrentItem
		/// COM reference on every path, including the early returns.
		/// </summary>
		private void OutlookEvents_InspectorDeactivate( object sender, object inspector, string folderName )
		{
			if( !_app.Started )
			{
				return;
			}

			object mailItemObj = null;

			try
			{
				var outlookInspector = GetEventInspector( inspector );

				if( outlookInspector == null )
				{
					return;
				}

				mailItemObj = outlookInspector.CurrentItem;

				if( !( mailItemObj is Outlook.MailItem mailItem ) )
				{
					if( log.IsDebugEnabled )
					{
						log.Debug( "OutlookEvents_InspectorDeactivate: mailItem == null" );
					}
					return;
				}
				// The identifier is taken from the raw event object. A match clears the pending
				// c_inspector_to_deactivate marker.
				var identifier = _app.Utils.GetInspectorIdentifier( inspector );


				if( string.Equals( identifier, c_inspector_to_deactivate ) )
				{
					c_inspector_to_deactivate = string.Empty;
				}
				if( mailItem.Sent == false )
				{
					OutlookEvents_MailComposeDeactivate( outlookInspector );
				}
				return;
			}
			catch( Exception ex )
			{
				if( log.IsErrorEnabled )
				{
					log.Error( "OutlookEvents_InspectorDeactivate, unexpected exception: ", ex );
				}
			}
			finally
			{
				ComObj<object>.SafeRelease( mailItemObj, true );
			}

		}

		/// <summary>
		/// Saving is wrapped so that a failure is only logged and never reaches Outlook's
		/// deactivate event.
		/// </summary>
		private void OutlookEvents_MailComposeDeactivate( Outlook.Inspector inspector )
		{
			if( !_app.Started )
			{
				return;
			}


			try
			{
				SaveComposeRibbonState( inspector );
			}
			catch( Exception ex )
			{
				if( log.IsErrorEnabled )
				{
					log.Error( "OutlookEvents_MailComposeDeactivate, unexpected exception: ", ex );
				}
			}
		}
	}
}
