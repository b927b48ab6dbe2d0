namespace Evrania.Services.Outlook.UI.Infrastructure.Models
{
    /// <summary>
    /// Watermark text built from five parts in a fixed order: Base, BaseSeparator, Context,
    /// ContextSeparator, Period. For example, "Draft" + " - " + "Internal" + " " + "(Q1)" gives
    /// "Draft - Internal (Q1)". Null parts add nothing to the result.
    /// </summary>
    public class ComposerWatermark : ObservableBase
    {
        /// <summary>
        /// Gets or sets the base.
        /// </summary>
        /// <value>
        /// The base.
        /// </value>
        public string Base
        {
            get
            {
                return _base;
            }

            set
            {
                // Each part's setter passes nameof(Value) as the name to notify, so bindings to
                // Value refresh whenever any part changes.
                this.SetProperty(ref this._base, value, nameof(this.Value));
            }
        }

        /// <summary>
        /// Gets or sets the base separator.
        /// </summary>
        /// <value>
        /// The base separator.
        /// </value>
        public string BaseSeparator
        {
            get
            {
                return _baseSeparator;
            }

            set
            {
                this.SetProperty(ref this._baseSeparator, value, nameof(this.Value));
            }
        }

        /// <summary>
        /// Gets or sets the context.
        /// </summary>
        /// <value>
        /// The context.
        /// </value>
        public string Context
        {
            get
            {
                return _context;
            }

            set
            {
                this.SetProperty(ref this._context, value, nameof(this.Value));
            }
        }

        /// <summary>
        /// Gets or sets the context separator.
        /// </summary>
        /// <value>
        /// The context separator.
        /// </value>
        public string ContextSeparator
        {
            get
            {
                return _contextSeparator;
            }

            set
            {
                this.SetProperty(ref this._contextSeparator, value, nameof(this.Value));
            }
        }

        /// <summary>
        /// Gets or sets the period.
        /// </summary>
        /// <value>
        /// The period.
        /// </value>
        public string Period
        {
            get
            {
                return _period;
            }

            set
            {
                this.SetProperty(ref this._period, value, nameof(this.Value));
            }
        }

        /// <summary>
        /// Gets the constructed watermark value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public string Value
        {
            get
            {
                return Base + BaseSeparator + Context + ContextSeparator + Period;
            }
        }

        /// <summary>
        /// The base.
        /// </summary>
        private string _base;

        /// <summary>
        /// The base separator.
        /// </summary>
        private string _baseSeparator;

        /// <summary>
        /// The context.
        /// </summary>
        private string _context;

        /// <summary>
        /// The context separator.
        /// </summary>
        private string _contextSeparator;

        /// <summary>
        /// The period.
        /// </summary>
        private string _period;
    }
}
