/*
 * Holds a proxy configuration for editing and validation: whether a proxy is used, host, port,
 * credentials, and two flags from the source settings. One constructor builds the model from a
 * WebProxySettings by splitting its address into host and port, and ToWebProxySettings joins them
 * back, using port 80 when the port is blank. Most setters first clear the errors of the four
 * validated properties, and IsValid only runs the checks when a proxy is in use, so a disabled
 * proxy passes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using System.Security.Permissions;
using Evrania.Services.Outlook.Assets;
using Evrania.Services.Windows.Interfaces.Data;
using Evrania.Services.Outlook.UI.Infrastructure.Extensions;

namespace Evrania.Services.Outlook.UI.Infrastructure
{
    public class ProxySettingsModel : ObservableValidatableModel
    {
        #region Private members

        private bool _useProxy;
        private string _address;
        private string _port;
        private string _username;
        private SecureString _password;
        /// <summary>
        /// Both flags start as true; only the WebProxySettings constructor copies them from its
        /// input, because their setters are private.
        /// </summary>
        private bool _preventWebProxySettingsUpdate = true;
        private bool _preventWebProxySecurityUpdate = true;

        #endregion

        #region Constructors

        public ProxySettingsModel()
        {
            UseProxy = false;
            Username = null;
            Password = null;

            AcceptChanges();
        }

        public ProxySettingsModel(bool useProxy, string address, string port, string username, SecureString password)
        {
            UseProxy = useProxy;
            Address = address;
            Port = port;
            Username = username;
            Password = password;

            AcceptChanges();
        }

        public ProxySettingsModel(WebProxySettings webProxy)
        {
            UseProxy = false;

            // A null input returns before AcceptChanges, leaving UseProxy false, both flags true
            // and the other values null.
            if (webProxy == null)
                return; // Empty model

            UseProxy = !webProxy.UseDefault;

            string[] strAddressSplit = webProxy.Address?.Split(':');

            // if the port is not defined in the address, it is defaulted to 80, if no address is specified, it is null
            Address = strAddressSplit != null && strAddressSplit.Length == 1 ? webProxy.Address : strAddressSplit?[0];
            // Examples: "proxy:8080" splits into two parts, giving Address "proxy" and Port
            // "8080". "proxy" gives one part, so Address is "proxy" and Port is "80". "a:b:c"
            // gives three parts, so Address is "a" and Port falls to the default.
            Port = strAddressSplit != null && strAddressSplit.Length == 2 ? strAddressSplit[1] : DefaultPort;
            Username = webProxy.Username;
            Password = webProxy.Password?.ToSecureString();
            PreventWebProxySettingsUpdate = webProxy.PreventWebProxySettingsUpdate;
            PreventWebProxySecurityUpdate = webProxy.PreventWebProxySecurityUpdate;

            AcceptChanges();
        }

        #endregion

        #region Public properties

        public bool PreventWebProxySettingsUpdate
        {
            get => _preventWebProxySettingsUpdate;
            private set
            {
                ForceClearErrors();
                // Passing UseProxy, Address and Port as related names ties this flag to the
                // connection fields, just as the credentials flag below is tied to Username and
                // Password.
                SetProperty(nameof(PreventWebProxySettingsUpdate), ref _preventWebProxySettingsUpdate, value,
                    nameof(UseProxy), nameof(Address), nameof(Port));
            }
        }

        public bool PreventWebProxySecurityUpdate
        {
            get => _preventWebProxySecurityUpdate;
            private set
            {
                ForceClearErrors();
                SetProperty(nameof(PreventWebProxySecurityUpdate), ref _preventWebProxySecurityUpdate, value,
                    nameof(Username), nameof(Password));
            }
        }

        public bool UseProxy
        {
            get => _useProxy;

            set
            {
                ForceClearErrors(); // The model's validation sequence is triggered before the property is changed
                SetProperty(nameof(UseProxy), ref _useProxy, value, "EnabledPort"); // The property "Port" needs to be revalidated everytime "UseProxy" changes
            }
        }

        /// <summary>
        /// Allows 1 to 255 characters in labels of letters, digits, underscore or hyphen, joined by
        /// single dots. "proxy.local" passes, while "a..b", a trailing dot or any colon fails, so
        /// the port has to be entered separately.
        /// </summary>
        [StringLength(255, MinimumLength = 1, ErrorMessageResourceName = "Error_SettingsInvalidServerNameOrIPAddress", ErrorMessageResourceType = typeof(Resources))]
        [RegularExpression(@"^[A-Za-z0-9_\-]+(\.[A-Za-z0-9_\-]+)*$", ErrorMessageResourceName = "Error_SettingsInvalidServerNameOrIPAddress", ErrorMessageResourceType = typeof(Resources))]
        [Required(AllowEmptyStrings = false)]
        public string Address
        {
            get => _address;

            set
            {
                ForceClearErrors();
                SetPropertyAndInvalidate(ref _address, value, nameof(Address));
            }
        }

        /// <summary>
        /// Accepts an empty string, any one to four digits (leading zeros included), or a
        /// five-digit value up to 65535. For example, "65535" passes and "65536" fails.
        /// </summary>
        [RegularExpression(@"(^$)|(^([0-9]{1,4}|[1-5][0-9]{4}|6[0-4][0-9]{3}|65[0-4][0-9]{2}|655[0-2][0-9]|6553[0-5])$)", ErrorMessageResourceName = "Error_SettingsInvalidPortNumberRange", ErrorMessageResourceType = typeof(Resources))]
        [System.ComponentModel.DefaultValue("80")]
        public string Port
        {
            get => _port;

            set
            {
                ForceClearErrors();
                SetPropertyAndInvalidate(ref _port, value, nameof(Port));
            }
        }

        [RegularExpression(".+", ErrorMessageResourceName = "Error_SettingsInvalidUsername", ErrorMessageResourceType = typeof(Evrania.Services.Outlook.Assets.Resources))]
        public string Username
        {
            get => _username;

            set
            {
                ForceClearErrors();
                SetPropertyAndInvalidate(ref _username, value, nameof(Username));
            }
        }

        [RegularExpression(".+", ErrorMessageResourceName = "Error_SettingsInvalidPassword", ErrorMessageResourceType = typeof(Resources))]
        public SecureString Password
        {
            [SecuritySafeCritical]
            get => _password;
            // Unlike the other public setters, this one does not clear errors before setting the
            // value.
            set => SetPropertyAndInvalidate(ref _password, value, nameof(Password));
        }

        public string DefaultPort => "80";

        #endregion

        #region Public methods

        [SecurityCritical]
        public WebProxySettings ToWebProxySettings()
        {
            // When the proxy is off, only UseDefault is set; the address and credentials are not
            // carried over.
            if (!UseProxy)
                return new WebProxySettings { UseDefault = true };

            // For example, Address "proxy" with a blank Port gives "proxy:80", and with Port
            // "8080" gives "proxy:8080".
            return new WebProxySettings
            {
                UseDefault = false,
                Address = Address + ":" + (string.IsNullOrWhiteSpace(Port) ? DefaultPort : Port),
                Password = Password?.ToUnsecureString(true),
                Username = Username
            };
        }

        public override bool IsValid()
        {
            // Clearing first means a disabled proxy returns true with no errors left over from an
            // earlier check.
            ForceClearErrors();

            if (!UseProxy)
                return true;

            ValidateProperty(Address, nameof(Address));
            // A blank port is not validated because ToWebProxySettings substitutes the default
            // port for it.
            if (!string.IsNullOrWhiteSpace(Port))
                ValidateProperty(Port, nameof(Port));
            // Username is checked with Password also named, so the two credentials are validated
            // together.
            ValidateProperty(Username, nameof(Username), nameof(Password));
            ValidateProperty(Password, nameof(Password));

            return Validate();
        }

        /// <summary>
        /// Clears errors only for the four properties that carry validation attributes.
        /// </summary>
        public override void ForceClearErrors()
        {
            // Clear errors associated with a property name (if any)
            ForceClearErrors(nameof(Address));
            ForceClearErrors(nameof(Port));
            ForceClearErrors(nameof(Username));
            ForceClearErrors(nameof(Password));
        }

        #endregion
    }
}
