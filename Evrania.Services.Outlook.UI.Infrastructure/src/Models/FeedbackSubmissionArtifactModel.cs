namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// Describes one diagnostic file attached to a feedback submission. Every setter raises change
    /// notification so bound views stay current.
    /// </summary>
    public class FeedbackSubmissionArtifactModel : ViewModelBase, IFeedbackSubmissionArtifactModel
    {
        /// <summary>
        /// The backing field for the <see cref="Name" /> property.
        /// </summary>
        private string _name;

        /// <summary>
        /// The backing field for the <see cref="FilePath" /> property.
        /// </summary>
        private string _filePath;

        /// <summary>
        /// The backing field for the <see cref="Token" /> property.
        /// </summary>
        private string _token;

        /// <summary>
        /// Main constructor.
        /// </summary>
        public FeedbackSubmissionArtifactModel()
        {
        }

        /// <param name="name">The name of the artifact, such as "Evrania_Diagnostics.zip".</param>
        /// <param name="filePath">The full file path on the user's local disk where the artifact is found.</param>
        /// <param name="token">An optional unique token value assigned to the artifact.
        /// The token can be used to track uploads or downloads of the artifact independently of the name or file path.</param>
        public FeedbackSubmissionArtifactModel(string name, string filePath, string token)
            : this()
        {
            // Values go through the property setters, so change notifications are raised even
            // during construction.
            Name = name;
            FilePath = filePath;
            // Token may be null; nothing here requires a value.
            Token = token;
        }

        /// <summary>
        /// Gets or sets the name of the artifact, such as "Evrania_Diagnostics.zip".
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        /// <summary>
        /// Gets or sets the full path including file name and extension to the artifact on the user's local disk.
        /// </summary>
        public string FilePath
        {
            get { return _filePath; }
            set { SetProperty(ref _filePath, value); }
        }

        /// <summary>
        /// Gets or sets an optional unique token value assigned to the artifact.
        /// The token can be used to track uploads or downloads of the artifact independently of the name or file path.
        /// </summary>
        public string Token
        {
            get { return _token; }
            set { SetProperty(ref _token, value); }
        }
    }
}
