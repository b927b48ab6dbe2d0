using System;

namespace Evrania.Services.Outlook.UI.Controls.RatingControl
{
    /// <summary>
    /// The rating a user has just given on a <see cref="Rating"/>.
    /// </summary>
    public class RatingChangedEventArgs : EventArgs
    {
        public RatingChangedEventArgs(int value)
        {
            Value = value;
        }

        /// <summary>
        /// Gets the new rating: the number of stars set.
        /// </summary>
        public int Value { get; }
    }
}
