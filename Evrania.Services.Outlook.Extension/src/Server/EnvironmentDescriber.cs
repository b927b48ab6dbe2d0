/*
 * Builds a multi-line plain-text diagnostic report on the user's mail-extension environment, which
 * ToString returns. The constructor captures a required service agent, the primary address,
 * display name, default account type and an optional application state. Description then queries
 * the agent section by section, with blank lines between sections, and formats each entry through
 * the NamedValue overloads so labels share a fixed width. A section whose source is null or
 * unavailable writes a one-line placeholder instead, and an exception partway through appends the
 * exception text before the closing rule.
 */
using System;
using System.Linq;
using System.Text;
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Services.Outlook.Extension.Server.Interfaces;
using Evrania.Services.Outlook.Extension.WindowsApi;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Windows.Interfaces.Data.Authentication;

namespace Evrania.Services.Outlook.Extension.Server
{
	public class EnvironmentDescriber
	{
		#region Constants and fields

		/// <summary>
		/// Width that labels are padded to so the values line up: "Service connected" (17 chars)
		/// gets 3 spaces, giving "Service connected    : Yes". PadRight never truncates, so longer
		/// labels simply push their value further right.
		/// </summary>
		const int LabelLength = 20;

		#endregion

		#region Constructors

		public EnvironmentDescriber(ServiceAgent agent, string padea, string displayName, string defaultAccountType, IMailApplicationState state)
		{
			// Only the agent is checked here. The other arguments may be null: State is
			// null-checked in Description, and a null or blank string value falls back in
			// NamedValue, so a null padea prints "Primary Address      : " with nothing after it.
			if (agent == null)
			{
				throw new ArgumentNullException("agent");
			}

			Agent = agent;
			Padea = padea;
			State = state;
			_displayName = displayName;
			_defaultAccountType = defaultAccountType;
		}

		#endregion

		#region Methods and properties

		string Description()
		{
			StringBuilder buff = new StringBuilder();
			// A single try around all the queries means a failure in any agent call still yields a
			// report. The lines appended before the failure are kept, and the error text follows
			// them.
			try
			{
				buff.AppendLine();
				buff.AppendLine();
				buff.AppendLine();
				buff.AppendLine();
				buff.AppendLine("-------------Debug Details--------------");
				buff.AppendLine();
				buff.AppendLine(NamedValue("Primary Address", Padea));

				if (!string.IsNullOrWhiteSpace(_displayName))
				{
					buff.AppendLine(NamedValue("Display Name", _displayName));
				}

				buff.AppendLine(NamedValue("Default Account Type: ", _defaultAccountType));
				buff.AppendLine();
				buff.AppendLine(NamedValue("Service connected", Agent.IsServiceInitialised, "Yes", "No"));
				buff.AppendLine(NamedValue("Cloud connected", Agent.IsCloudConnectionAvailable, "Yes", "No"));
				buff.AppendLine(NamedValue("Service functional", Agent.IsServiceFunctional, "Yes", "No"));
				buff.AppendLine(NamedValue("User authenticated", Agent.IsUserAuthenticated, "Yes", "No"));
				buff.AppendLine();
				if (State != null)
				{
					buff.AppendLine(NamedValue("Exchange cached mode", State.IsCachedMode, "yes", "No"));
					buff.AppendLine(NamedValue("Exchange connected", State.IsConnected, "yes", "No"));
					buff.AppendLine(NamedValue("Exchange network connected", State.IsNetworkConnected, "Yes", "No"));
					buff.AppendLine(NamedValue("Padea valid", State.IsProfileValid, "Yes", "No"));
				}
				else
				{
					buff.AppendLine("Outlook state is not available");
				}

				buff.AppendLine();
				if (Agent.AuthState != null)
				{
					// The status shows the OK status name whenever an effective method other than
					// None is set, and "(Not specified)" otherwise.
					buff.AppendLine(NamedValue("Authentication state", Agent.AuthState.EffectiveMethodType != AuthMethodType.None, AuthMethodStatus.OK.ToString(), "(Not specified)"));
					buff.AppendLine(NamedValue("Effective method", Agent.AuthState.EffectiveMethodType != AuthMethodType.None, Agent.AuthState.EffectiveMethodType.ToString(), "(Not determined)"));
					buff.AppendLine(NamedValue("Available methods", Agent.AuthState.Methods));
					// Two-step is reported as Yes only when the effective method is not federation
					// and the auth state flags two-step.
					bool isSsoAuthenticationMethod = Agent.AuthState.EffectiveMethodType == AuthMethodType.Federation;
					buff.AppendLine(NamedValue("Single Sign On Authentication", isSsoAuthenticationMethod, "Yes", "No"));
					buff.AppendLine(NamedValue("Two Step Authentication", !isSsoAuthenticationMethod && Agent.AuthState.IsTwoStepAuthentication, "Yes", "No"));
				}
				else
				{
					buff.AppendLine("Authentication state is not available");
				}

				buff.AppendLine();
				// Environment fields are read only when the service is initialised and an
				// environment is available. Policies further require an authenticated user.
				if (Agent.IsServiceInitialised && Agent.IsEnvironmentAvailable)
				{
					buff.AppendLine(NamedValue("Customer code", Agent.Environment.AccountCode, "(Unknown)"));
					buff.AppendLine(NamedValue("Company name", Agent.Environment.CompanyName, "(Unknown)"));
					buff.AppendLine();
					buff.AppendLine(NamedValue("Capabilities", Agent.Environment.Capabilities));
					buff.AppendLine(NamedValue("Alias addresses", Agent.Environment.AliasAddresses));
					buff.AppendLine(NamedValue("Alternate addresses", Agent.Environment.AlternateAddresses));

					if (Agent.IsUserAuthenticated)
					{
						// Each policy becomes "[id] description", and the resulting array is
						// printed one entry per line by the array overload.
						buff.AppendLine(NamedValue("Document policies", Agent.GetDocumentPolicies().Select(p => string.Format("[{0}] {1}", p.ItemId, p.Description)).ToArray()));
						buff.AppendLine(NamedValue("Stationery policies", Agent.GetStationaryPolicies().Select(p => string.Format("[{0}] {1}", p.ItemId, p.Description)).ToArray()));
						buff.AppendLine(NamedValue("Ccm policies", Agent.GetSecureMessagePolicies().Select(p => string.Format("[{0}] {1}", p.Id, p.Description)).ToArray()));
					}
				}
				else
				{
					buff.AppendLine("User environment is not available");
				}

				buff.AppendLine();
				if (Agent.IsServiceInitialised)
				{
					WebProxySettings settings = Agent.GetNetworkSettings();
					if (settings != null)
					{
						// Empty settings produce the single "No proxy" line. Otherwise three lines
						// are written, with "Use proxy" reading Yes only when UseDefault is false.
						if (WebProxySettingsUtil.IsEmpty(settings))
						{
							buff.AppendLine(NamedValue("Use proxy", "No proxy"));
						}
						else
						{
							buff.AppendLine(NamedValue("Use proxy", !settings.UseDefault, "Yes", "No"));
							buff.AppendLine(NamedValue("Proxy host", settings.Address, "(Not specified)"));
							buff.AppendLine(NamedValue("Proxy username", settings.Username, "(Not specified)"));
						}
					}
					else
					{
						buff.AppendLine("Proxy settings are not present");
					}
				}
				else
				{
					buff.AppendLine("Proxy settings are not available");
				}

				buff.AppendLine();
				buff.AppendLine(string.Format("Async Delay: {0}", ApplicationSettings.AsynchronousInitializationDelay));
				buff.AppendLine();
				buff.AppendLine(Evrania.Services.Outlook.Extension.WindowsApi.DeviceInformation.GetEnvironmentDetails());
				buff.AppendLine();
				buff.AppendLine(Evrania.Services.Outlook.Extension.WindowsApi.DeviceInformation.GetDisplayDetails().ToString());
				buff.AppendLine();
			}
			catch (Exception ex)
			{
				buff.AppendLine("An error occurred while getting the environment details.");
				buff.AppendLine(ex.ToString());
			}

			buff.AppendLine();
			// The closing rule of 40 dashes sits outside the try, so it ends the report even after
			// an error.
			buff.AppendLine(string.Empty.PadRight(40, '-'));
			buff.AppendLine();

			return buff.ToString();
		}

		#endregion

		#region Helper methods and properties

		/// <summary>
		/// Get the <see cref="ServiceAgent" /> used to fetch data.
		/// </summary>
		ServiceAgent Agent { get; set; }

		/// <summary>
		/// Get the primary SMTP address (PADEA) of the user the environment is associated with.
		/// </summary>
		string Padea { get; set; }

		/// <summary>
		/// Get the state of the host Outlook application.
		/// </summary>
		IMailApplicationState State { get; set; }

		#endregion

		#region Globals and general functions

		/// <summary>
		/// A null or whitespace value is shown as the fallback, so NamedValue("Company name", null,
		/// "(Unknown)") gives "Company name         : (Unknown)".
		/// </summary>
		static string NamedValue(string label, string value, string fallback = "")
		{
			return NamedValue(label, !string.IsNullOrWhiteSpace(value), value, fallback);
		}

		static string NamedValue(string label, bool condition, string positive, string negative)
		{
			return string.Format("{0} : {1}", label.PadRight(LabelLength), condition ? positive : negative);
		}

		/// <summary>
		/// The first element goes on the labelled line. Each later element goes under an empty
		/// label padded to 20 spaces, so the values align: ["A","B"] prints "Capabilities         :
		/// A" and then 20 spaces plus " : B". A null or empty array prints "None". Each line
		/// already ends in a newline, so the caller's AppendLine leaves a blank line after the
		/// block.
		/// </summary>
		static string NamedValue<T>(string label, T[] array)
		{
			StringBuilder buff = new StringBuilder();
			if (array == null || array.Length == 0)
			{
				buff.AppendLine(NamedValue(label, "None"));
			}
			else
			{
				buff.AppendLine(NamedValue(label, array[0].ToString()));
				if (array.Length > 1)
				{
					for (int i = 1; i < array.Length; i++)
					{
						buff.AppendLine(NamedValue(string.Empty, array[i].ToString()));
					}
				}
			}

			return buff.ToString();
		}

		/// <summary>
		/// Each call rebuilds the whole report and queries the agent again.
		/// </summary>
		public override string ToString()
		{
			return Description();
		}

		#endregion

		readonly string _displayName;

		readonly string _defaultAccountType;
	}
}
