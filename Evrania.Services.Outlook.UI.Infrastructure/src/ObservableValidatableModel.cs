/*
 * Adds validation on top of ObservableBase through INotifyDataErrorInfo, keeping a list of
 * DataAnnotations ValidationResult objects per property name. Errors enter through Validate for
 * the whole object, ValidateProperty or SetPropertyAndValidate for one property, and
 * SetErrorOnProperty for messages set by hand; ForceClearErrors and SetPropertyAndInvalidate
 * remove them. Each change goes through RaiseErrorsChanged, which recomputes HasErrors from the
 * dictionary before raising ErrorsChanged. Because HasErrors notifies through PropertyChanged, a
 * change in error state also sets IsChanged on the model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.Practices.Prism.Mvvm;

namespace Evrania.Services.Outlook.UI.Infrastructure
{
    public abstract class ObservableValidatableModel : ObservableBase, INotifyDataErrorInfo
    {
        /// <summary>
        /// Excluded from binary serialization, like _hasErrors and the ErrorsChanged subscribers,
        /// so errors are not stored with the model.
        /// </summary>
        [NonSerialized]
        private readonly Dictionary<string, List<ValidationResult>> _errors;

        [NonSerialized]
        private bool _hasErrors;

        /// <summary>
        /// Returned when there are no errors; it holds no entries.
        /// </summary>
        private static readonly List<ValidationResult> NoErrors = new List<ValidationResult>();

        protected ObservableValidatableModel()
        {
            _errors = new Dictionary<string, List<ValidationResult>>();
            // _hasErrors is already false, so this raises no notification.
            HasErrors = false;
        }

        public bool HasErrors
        {
            get { return _hasErrors; }
            private set { SetProperty(ref _hasErrors, value); }
        }

        [field: NonSerialized]
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public IEnumerable<ValidationResult> GetErrors()
        {
            return GetErrors(null);
        }

        public IEnumerable<ValidationResult> GetErrors(string propertyName)
        {
            List<ValidationResult> errorsForName;
            // With no errors the dictionary is not consulted and the shared empty list is
            // returned.
            if (!HasErrors)
            {
                errorsForName = NoErrors;
            }
            else if (!string.IsNullOrEmpty(propertyName))
            {
                _errors.TryGetValue(propertyName, out errorsForName);
                if (errorsForName == null)
                {
                    errorsForName = NoErrors;
                }
            }
            else
            {
                // A null or empty name returns every error across all names; a result filed under
                // several names appears once because of Distinct.
                errorsForName = _errors.Values.SelectMany(x => x).Distinct().ToList();
            }
            return errorsForName;
        }

        IEnumerable INotifyDataErrorInfo.GetErrors(string propertyName)
        {
            return GetErrors(propertyName);
        }

        public bool Validate()
        {
            var validationResults = new List<ValidationResult>();
            // validateAllProperties true runs every validation attribute, not only Required; the
            // bool result is ignored in favour of the list.
            Validator.TryValidateObject(this, new ValidationContext(this), validationResults, true);

            if (validationResults.Any())
            {
                // Earlier errors, including those from SetErrorOnProperty, are dropped and rebuilt
                // from this run alone.
                _errors.Clear();

                foreach (var validationResult in validationResults)
                {
                    // A result naming no member is filed under the empty-string key, which
                    // GetErrors returns only through its all-errors path. Example: a result naming
                    // Start and End is added to both lists.
                    var memberNames = validationResult.MemberNames.Any() ? validationResult.MemberNames : new[] { string.Empty };

                    foreach (var propertyName in memberNames)
                    {
                        if (!_errors.ContainsKey(propertyName))
                        {
                            _errors.Add(propertyName, new List<ValidationResult> { validationResult });
                        }
                        else
                        {
                            _errors[propertyName].Add(validationResult);
                        }
                    }
                }

                // One ErrorsChanged with an empty name signals that errors for the whole object
                // changed.
                RaiseErrorsChanged(string.Empty);

                return false;
            }

            // On a clean run earlier errors are dropped and listeners told once; with nothing to
            // drop no event is raised.
            if (_errors.Any())
            {
                _errors.Clear();
                RaiseErrorsChanged(string.Empty);
            }

            return true;
        }

        public abstract void ForceClearErrors();

        public void ForceClearErrors(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentException("The argument propertyName must not be null or empty.");
            }

            // The event is raised only when the name had errors to remove.
            if (_errors?.Remove(propertyName) ?? false)
            {
                RaiseErrorsChanged(propertyName);
            }
        }

        public void SetErrorOnProperty(string propertyName, string errorMessage)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentException("The argument propertyName must not be null or empty.");
            }
            if (string.IsNullOrEmpty(errorMessage))
            {
                throw new ArgumentException("The argument errorMessage must not be null or empty.");
            }

            var result = new ValidationResult(errorMessage);

            // Appends to the name's existing errors rather than replacing them.
            if (_errors.Keys.Contains(propertyName))
            {
                _errors[propertyName].Add(result);
            }
            else
            {
                _errors.Add(propertyName, new List<ValidationResult> { result });
            }

            RaiseErrorsChanged(propertyName);
        }

        protected bool SetPropertyAndValidate<T>(
            ref T field,
            T value,
            [CallerMemberName] string propertyName = null)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentException("The argument propertyName must not be null or empty.");
            }

            // Validation runs only when the value changed; assigning the same value leaves that
            // property's errors as they were.
            if (SetProperty(ref field, value, propertyName))
            {
                ValidateProperty(value, propertyName);
                return true;
            }
            return false;
        }

        protected bool SetPropertyAndInvalidate<T>(
            ref T field,
            T value,
            [CallerMemberName] string propertyName = null)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentException("The argument propertyName must not be null or empty.");
            }

            // Errors are cleared before the assignment, even when the value turns out to be
            // unchanged.
            ForceClearErrors(propertyName);

            if (SetProperty(ref field, value, propertyName))
            {
                return true;
            }

            return false;
        }

        protected bool ValidateProperty(
            object value,
            [CallerMemberName] string propertyName = null, string propertyNameOverride = null)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentException("The argument propertyName must not be null or empty.");
            }

            // The override validates against one property's attributes while filing errors under
            // another name. Example: ValidateProperty(v, "Street", "Address") checks Street's
            // attributes and stores failures under Address.
            if (string.IsNullOrWhiteSpace(propertyNameOverride))
            {
                propertyNameOverride = propertyName;
            }

            var results = new List<ValidationResult>();
            var validationContext = new ValidationContext(this) { MemberName = propertyName };
            Validator.TryValidateProperty(
                value,
                validationContext,
                results);

            if (results.Any())
            {
                // Replaces any existing list for the name, including messages added by
                // SetErrorOnProperty.
                _errors[propertyNameOverride] = results;
                RaiseErrorsChanged(propertyNameOverride);
                return false;
            }

            // On success both names are cleared, with one event per name that had errors; when
            // they are the same name the second Remove finds nothing.
            if (_errors.Remove(propertyName))
            {
                RaiseErrorsChanged(propertyName);
            }

            if (_errors.Remove(propertyNameOverride))
            {
                RaiseErrorsChanged(propertyNameOverride);
            }

            return true;
        }

        protected virtual void OnErrorsChanged(DataErrorsChangedEventArgs e)
        {
            // Copying the delegate first means an unsubscribe between the null check and the call
            // cannot turn it into a null invocation.
            EventHandler<DataErrorsChangedEventArgs> errorsChangedHandler = ErrorsChanged;
            if (errorsChangedHandler != null)
            {
                errorsChangedHandler(this, e);
            }
        }

        private void RaiseErrorsChanged(string propertyName = "")
        {
            // HasErrors is updated first so ErrorsChanged handlers read the new value.
            HasErrors = _errors.Any();
            OnErrorsChanged(new DataErrorsChangedEventArgs(propertyName));
        }

        public abstract bool IsValid();
    }
}
