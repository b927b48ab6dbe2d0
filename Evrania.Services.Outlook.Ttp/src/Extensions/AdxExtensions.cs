namespace Evrania.Services.Outlook.Ttp.Extensions
{
    using System;
    using Evrania.Logging;
    using Evrania.Services.Outlook.Ttp.Views;
    using AddinExpress.OL;
    using Microsoft.Practices.Prism.Regions;

    /// <summary>
    /// ADX extension methods.
    /// </summary>
    public static class AdxExtensions
    {
        #region Private Fields

        private static readonly ILog Log = Evrania.Logging.Log.Default.GetLogger(typeof(AdxExtensions));

        #endregion Private Fields

        #region Public Methods

        /// <summary>
        /// Shows the specified form region from either the explorer or the inspector.
        /// </summary>
        /// <param name="item">The form region to show.</param>
        /// <param name="explorerOrInspector">Either the instance of an explorer or inspector.</param>
        /// <returns>The form region for this instance of Outlook.</returns>
        public static ADXOlForm Show(this ADXOlFormsCollectionItem item, object explorerOrInspector)
        {
            // Returns null when the region cannot be found or created. Failures are logged, not
            // thrown.
            return DisplayFormRegion(item, true, explorerOrInspector);
        }

        /// <summary>
        /// Shows the specified form region from either the explorer or the inspector.
        /// </summary>
        /// <param name="item">The form to show.</param>
        /// <param name="explorerOrInspector">Either the instance of an explorer or inspector.</param>
        /// <typeparam name="T">The form type.</typeparam>
        /// <returns>The form region for this instance of Outlook.</returns>
        public static T Show<T>(this ADXOlFormsCollectionItem item, object explorerOrInspector)
            where T : class
        {
            ADXOlForm formRegion = DisplayFormRegion(item, true, explorerOrInspector);
            // Also returns null when a form exists but is not of type T.
            return formRegion as T;
        }

        /// <summary>
        /// Navigates to the specified form region.
        /// </summary>
        /// <param name="item">The form region to navigate to.</param>
        /// <param name="explorerOrInspector">Either the instance of an explorer or inspector.</param>
        /// <param name="navigationParameters">The navigation parameters to use.</param>
        /// <param name="activateForm">Whether to also activate the form.</param>
        public static void Navigate(this ADXOlFormsCollectionItem item, object explorerOrInspector, NavigationParameters navigationParameters, bool activateForm = false)
        {
            // A null item is the only failure thrown to the caller. Everything inside the try is
            // logged and swallowed.
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            try
            {
                var formRegion = item.GetForm(explorerOrInspector);

                // No form is bound until the region has been applied to this explorer or
                // inspector. ApplyTo creates it, and the lookup is then repeated.
                if (formRegion == null)
                {
                    item.ApplyTo(explorerOrInspector);
                    formRegion = item.GetForm(explorerOrInspector);
                }

                if (formRegion == null)
                {
                    return;
                }

                // Only forms implementing ITtpNavigationAwareForm receive the parameters. Other
                // forms are still activated when asked.
                if (formRegion is ITtpNavigationAwareForm form)
                {
                    form.Navigate(navigationParameters);
                }

                if (activateForm)
                {
                    if (!formRegion.Active)
                    {
                        formRegion.Activate();
                    }
                }
            }
            catch (Exception exception)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error("Navigate: Unable to apply form region to inspector or explorer.", exception);
                }
            }
        }

        /// <summary>
        /// Hides the specified form region from either the explorer or the inspector.
        /// </summary>
        /// <param name="item">The form region to hide.</param>
        /// <param name="explorerOrInspector">Either the instance of an explorer or inspector.</param>
        public static void Hide(this ADXOlFormsCollectionItem item, object explorerOrInspector)
        {
            // Hiding never enables or creates a form; it only hides one that already exists.
            DisplayFormRegion(item, false, explorerOrInspector);
        }

        /// <summary>
        /// Shows or hides the specified form region from either the explorer or the inspector.
        /// </summary>
        /// <param name="item">The form region to show or hide.</param>
        /// <param name="show">Whether to show the form or hide it.</param>
        /// <param name="explorerOrInspector">Either the instance of an explorer or inspector.</param>
        /// <returns>The form region for this instance of Outlook.</returns>
        private static ADXOlForm DisplayFormRegion(ADXOlFormsCollectionItem item, bool show, object explorerOrInspector)
        {
            // Thrown before the try, so it reaches the caller. The null check on
            // explorerOrInspector below is caught and only logged.
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            try
            {
                if (show)
                {
                    // Showing enables the collection item before the lookup. Hiding leaves Enabled
                    // as it is.
                    item.Enabled = true;
                }

                var formRegion = item.GetForm(explorerOrInspector);

                if (show)
                {
                    try
                    {
                        // Check if the form region has been loaded, if not load it.
                        var inspector = explorerOrInspector;
                        if (inspector == null)
                        {
                            // Caught by the inner handler just below. The method then continues
                            // with the earlier lookup result.
                            throw new ArgumentNullException(nameof(explorerOrInspector));
                        }

                        formRegion = item.GetForm(explorerOrInspector);

                        if (formRegion == null)
                        {
                            item.ApplyTo(explorerOrInspector);
                            formRegion = item.GetForm(explorerOrInspector);
                        }
                    }
                    catch (Exception exception)
                    {
                        if (Log.IsErrorEnabled)
                        {
                            Log.Error("DisplayFormRegion: Unable to apply form region to inspector or explorer.", exception);
                        }
                    }

                    if (formRegion != null)
                    {
                        // The form itself is shown and enabled; the item was already enabled
                        // above.
                        formRegion.Show();
                        formRegion.Enabled = true;
                    }
                    else if (Log.IsErrorEnabled)
                    {
                        Log.Error("DisplayFormRegion: Unable to get a form associated form region.");
                    }
                }
                else
                {
                    if (formRegion == null)
                    {
                        // With no form bound to the given explorer or inspector, the item's
                        // current form is hidden instead.
                        formRegion = item.GetCurrentForm();
                    }

                    formRegion?.Hide();
                }

                // Returns the form that was shown or hidden, or null if there was none.
                return formRegion;
            }
            catch (Exception exception)
            {
                if (Log.IsErrorEnabled)
                {
                    Log.Error("DisplayFormRegion: Unable to apply form region to inspector or explorer.", exception);
                }
            }

            return null;
        }

        #endregion Public Methods
    }
}
