namespace Evrania.Services.Outlook.UI.Infrastructure.Models.Designtime
{
    using System.ComponentModel.Composition;
    using System.Windows.Input;

    using Evrania.Services.Outlook.UI.Infrastructure.Extensions;

    /// <summary>
    /// The moq proxy settings view model.
    /// </summary>
    [Export(typeof(MoqProxySettingsViewModel))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MoqProxySettingsViewModel : IProxySettingsViewModel
    {
        /// <summary>
        /// The moq proxy settings view model is intended to be used for XAML Designer experience use only and should not be instantiated by any other means
        /// </summary>
        [ImportingConstructor]
        public MoqProxySettingsViewModel()
        {
            // Loaded state with IsSaving false previews the editable form rather than a loading or
            // saving view.
            this.ContainerState = ProxyContainerStateNames.Loaded;
            this.IsSaving = false;
            // The proxy values are fixed samples so the designer can render every field;
            // authentication is set to required so the user name and password inputs are shown.
            // The password goes through ToSecureString because the model takes it as a secure
            // string.
            this.ProxySettings = new ProxySettingsModel(
                useProxy: true, address: @"my.proxy.example", port: @"666", username: @"secretuser", password: @"secretpassword".ToSecureString());
        }

        /// <summary>
        /// Gets or sets the container state.
        /// </summary>
        public ProxyContainerStateNames ContainerState { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is saving.
        /// </summary>
        public bool IsSaving { get; set; }

        /// <summary>
        /// Gets or sets the proxy settings.
        /// </summary>
        public ProxySettingsModel ProxySettings { get; set; }

        /// <summary>
        /// Gets or sets the save.
        /// </summary>
        public ICommand Save { get; set; }
    }
}
