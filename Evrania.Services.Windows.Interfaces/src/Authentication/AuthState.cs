/*
 * Builds and compares the serializable outcome of an authentication attempt across several
 * methods. The non-default constructors copy the given per-method results into a Methods array.
 * The constructor taking only the methods derives GlobalStatus from them through GetFailureReason;
 * the others take the status from the caller, and one of those resets every method to NotTried.
 * Succeeded, RequiresAttention and AttentionMethods are computed on each read from
 * EffectiveMethodType and Methods, so they follow any later change to the settable properties.
 * Equality looks at the effective method, the global status and the sequence of method types, and
 * the hash uses only the global status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace Evrania.Services.Windows.Interfaces.Data.Authentication
{
    /// <summary>
    /// Only members marked DataMember travel through serialization; Succeeded, RequiresAttention
    /// and AttentionMethods are not stored and are recomputed from the serialized members on the
    /// receiving side.
    /// </summary>
    [DataContract]
    public class AuthState : IEquatable<AuthState>
    {
        /// <summary>
        /// The private setter means only the constructors (or the data contract serializer) assign
        /// it, so a caller changes the status only by building a new instance.
        /// </summary>
        [DataMember]
        public GlobalAuthStatus GlobalStatus { get; private set; }

        /// <summary>
        /// Null after the parameterless constructor or when a constructor gets a null sequence,
        /// which is why every reader below checks for null first.
        /// </summary>
        [DataMember]
        public AuthMethod[] Methods { get; private set; }

        /// <summary>
        /// Succeeded is true exactly when this is not None, independently of GlobalStatus.
        /// </summary>
        [DataMember]
        public AuthMethodType EffectiveMethodType { get; set; }

        [DataMember]
        public LocalizationStringId AttentionMessageId { get; set; }

        [DataMember]
        public bool IsTwoStepAuthentication { get; set; }

        [DataMember]
        public string RegistrationUrl { get; set; }

        [DataMember]
        public VerificationCodeDeliveryMethod VerificationCodeDeliveryMethod { get; set; }

        [DataMember]
        public string VerificationCodeDeliveryAddress { get; set; }


        /// <summary>
        /// Leaves Methods null and leaves GlobalStatus and AttentionMessageId at their type
        /// defaults; only EffectiveMethodType is set explicitly.
        /// </summary>
        public AuthState()
        {
            EffectiveMethodType = AuthMethodType.None;
        }

        /// <summary>
        /// EffectiveMethodType stays None, so Succeeded is false even when the derived GlobalStatus
        /// is Succeeded; the status is derived from the copied array, so the incoming sequence is
        /// enumerated only once.
        /// </summary>
        public AuthState(IEnumerable<AuthMethod> states)
        {
            EffectiveMethodType = AuthMethodType.None;
            Methods = states == null ? null : states.ToArray();
            GlobalStatus = GetFailureReason(Methods);
            AttentionMessageId = LocalizationStringId.Default;
        }

        /// <summary>
        /// Takes both the effective method and the global status as given, without consulting
        /// GetFailureReason.
        /// </summary>
        public AuthState(IEnumerable<AuthMethod> states, AuthMethodType effectiveMethod, GlobalAuthStatus globalAuthStatus)
        {
            EffectiveMethodType = effectiveMethod;
            Methods = states != null ? states.ToArray() : null;
            GlobalStatus = globalAuthStatus;
            AttentionMessageId = LocalizationStringId.Default;
        }

        public AuthState(GlobalAuthStatus failureReason, IEnumerable<AuthMethod> states)
            : this(failureReason, states, LocalizationStringId.Default)
        {
        }

        /// <summary>
        /// Reports a status decided elsewhere: each method keeps its type and ExtraValue but gets
        /// NotTried, so RequiresAttention is false and AttentionMethods yields no entries; Methods
        /// stays null when states is null.
        /// </summary>
        public AuthState(GlobalAuthStatus failureReason, IEnumerable<AuthMethod> states, LocalizationStringId attentionMessageId)
        {
            EffectiveMethodType = AuthMethodType.None;
            GlobalStatus = failureReason;
            // convert all methods to NotTried
            if (states != null)
            {
                Methods =
                    states.Select(m => new AuthMethod(m.Type, AuthMethodStatus.NotTried, m.ExtraValue))
                        .ToArray();
            }
            AttentionMessageId = attentionMessageId;
        }

        public bool Succeeded
        {
            get
            {
                return EffectiveMethodType != AuthMethodType.None;
            }
        }

        /// <summary>
        /// Uses the same seven statuses as AttentionMethods, so it is true exactly when
        /// AttentionMethods has at least one entry.
        /// </summary>
        public bool RequiresAttention
        {
            get
            {
                if (Methods != null)
                {
                    return
                        Methods.Any(
                            m =>
                            m.AuthStatus == AuthMethodStatus.InvalidCredential ||
                            m.AuthStatus == AuthMethodStatus.NeedCredential ||
                            m.AuthStatus == AuthMethodStatus.AdministratorChangedLoginMethod ||
							m.AuthStatus == AuthMethodStatus.RemoteWipeRequested ||
							m.AuthStatus == AuthMethodStatus.DeviceTimeSkewed ||
							m.AuthStatus == AuthMethodStatus.EndOfLifeExpired ||
							m.AuthStatus == AuthMethodStatus.ApplicationDisabled);
                }
                return false;
            }
        }

        public IEnumerable<AuthMethod> AttentionMethods
        {
            get
            {
                // Returns null rather than an empty sequence when there are no methods, yet an
                // empty list when methods exist and none needs attention, so callers must handle
                // both.
                if (Methods == null || Methods.Length == 0)
                {
                    return null;
                }

                // ToList takes a snapshot of the matches in array order, so later reads of the
                // result do not re-run the filter.
                return Methods.Where(m => m.AuthStatus == AuthMethodStatus.InvalidCredential
                                          || m.AuthStatus == AuthMethodStatus.NeedCredential
                                          || m.AuthStatus == AuthMethodStatus.AdministratorChangedLoginMethod
                                          || m.AuthStatus == AuthMethodStatus.RemoteWipeRequested
                                          || m.AuthStatus == AuthMethodStatus.DeviceTimeSkewed
										  || m.AuthStatus == AuthMethodStatus.EndOfLifeExpired
										  || m.AuthStatus == AuthMethodStatus.ApplicationDisabled).ToList();
            }
        }

        /// <summary>
        /// Reduces the per-method results to one status by a fixed priority: Succeeded or Forbidden
        /// first, then InvalidIpRange, then a branch-specific ordered list of failure statuses,
        /// then Failed, and otherwise Succeeded. The order of the checks, not the position of a
        /// method in the list, decides between statuses, except for the Succeeded/Forbidden pair.
        /// </summary>
        private static GlobalAuthStatus GetFailureReason(IEnumerable<AuthMethod> methods)
        {
            if (methods == null)
            {
                return GlobalAuthStatus.NoAuthenticationMethodsAvailable;
            }

            // Copying into a List gives Count, indexing and FindIndex for the checks below.
            List<AuthMethod> states = new List<AuthMethod>(methods);

            if (states.Count == 0)
            {
                return GlobalAuthStatus.NoAuthenticationMethodsAvailable;
            }

            // A lone Integrated method decides the result directly only when it Succeeded or was
            // NotTried; any other status of it falls through to the general checks.
            if (states.Count == 1 && states[0].Type == AuthMethodType.Integrated)
            {
                if (states[0].AuthStatus == AuthMethodStatus.Succeeded)
                {
                    return GlobalAuthStatus.Succeeded;
                }
                if (states[0].AuthStatus == AuthMethodStatus.NotTried)
                {
                    return GlobalAuthStatus.Failed;
                }
            }

            // Only the first Succeeded and first Forbidden positions matter; when both exist the
            // earlier one wins, e.g. [Forbidden, Succeeded] gives indexes 0 and 1 and so
            // Forbidden.
            int successIndex = states.FindIndex(m => m.AuthStatus == AuthMethodStatus.Succeeded);
            int forbiddenIndex = states.FindIndex(m => m.AuthStatus == AuthMethodStatus.Forbidden);
            if (successIndex != -1 && forbiddenIndex != -1)
            {
                AuthMethodStatus status = (successIndex < forbiddenIndex)
                    ? AuthMethodStatus.Succeeded
                    : AuthMethodStatus.Forbidden;

                if (status != AuthMethodStatus.Succeeded)
                {
                    return GlobalAuthStatus.Forbidden;
                }
                else
                {
                    return GlobalAuthStatus.Succeeded;
                }
            }
            // Any Succeeded method with no Forbidden one makes the whole state Succeeded, whatever
            // the other methods report.
            if (successIndex != -1)
            {
                return GlobalAuthStatus.Succeeded;
            }
            
            if (forbiddenIndex != -1)
            {
                return GlobalAuthStatus.Forbidden;
            }

            // InvalidIpRange on any method outranks every status checked after this point, in both
            // branches.
            if (states.FirstOrDefault(m => m.AuthStatus == AuthMethodStatus.InvalidIpRange) != null)
            {
                return GlobalAuthStatus.NotFromValidIp;
            }

            // When any method is Integrated, statuses are tested in this branch's order and the
            // first test that matches decides; LastOrDefault compared with null only tests whether
            // some method has that status.
            if (states.FirstOrDefault(m => m.Type == AuthMethodType.Integrated) != null)
            {
                AuthMethod m = states.LastOrDefault(m1 => m1.AuthStatus == AuthMethodStatus.AdministratorChangedLoginMethod);
                if (m != null)
                {
                    return GlobalAuthStatus.AdministratorChangedLoginMethod;
                }

                if (states.LastOrDefault(m1 => m1.AuthStatus == AuthMethodStatus.VerificationCodeRequired) != null)
                {
                    return GlobalAuthStatus.VerificationCodeRequired;
                }
                
                if (states.LastOrDefault(m1 => m1.AuthStatus == AuthMethodStatus.VerificationCodeRequiredTotp) != null)
                {
                    return GlobalAuthStatus.VerificationCodeRequiredTotp;
                }

                m = states.LastOrDefault(m1 => m1.AuthStatus == AuthMethodStatus.NeedCredential);
                if (m != null)
                {
                    return GlobalAuthStatus.NeedCredential;
                }

                m = states.LastOrDefault(m1 => m1.AuthStatus == AuthMethodStatus.InvalidCredential);
                if (m != null)
                {
                    return GlobalAuthStatus.InvalidCredential;
                }

                m = states.LastOrDefault(m1 => m1.AuthStatus == AuthMethodStatus.RemoteWipeRequested);
                if (m != null)
                {
                    return GlobalAuthStatus.RemoteWipeRequested;
                }

                m = states.LastOrDefault(m1 => m1.AuthStatus == AuthMethodStatus.SingleSignOnRequired);
                if (m != null)
                {
                    // single sign on just means we can't log in via userpass so return this as the reason. No functional change.
                    return GlobalAuthStatus.SingleSignOnRequired;
                }

                m = states.LastOrDefault(m1 => m1.AuthStatus == AuthMethodStatus.NoInternetConnection);
                if (m != null)
                {
                    return GlobalAuthStatus.NoInternetConnection;
                }
                
                m = states.LastOrDefault(m1 => m1.AuthStatus == AuthMethodStatus.EndOfLifeExpired);
                if (m != null)
                {
                    return GlobalAuthStatus.EndOfLifeExpired;
                }
				
                m = states.LastOrDefault(m1 => m1.AuthStatus == AuthMethodStatus.ApplicationDisabled);
                if (m != null)
                {
                    return GlobalAuthStatus.ApplicationDisabled;
                }
            }
            else
            {
                // Without Integrated methods InvalidCredential is tested before
                // AdministratorChangedLoginMethod, and before NeedCredential, the reverse of the
                // branch above; e.g. one NeedCredential and one InvalidCredential method give
                // InvalidCredential here but NeedCredential there.
                AuthMethod m = states.LastOrDefault(m1 => m1.AuthStatus == AuthMethodStatus.InvalidCredential);
                if (m != null)
                {
                    return GlobalAuthStatus.InvalidCredential;
                }

                m = states.LastOrDefault(m1 => m1.AuthStatus == AuthMethodStatus.AdministratorChangedLoginMethod);
                if (m != null)
                {
                    return GlobalAuthStatus.AdministratorChangedLoginMethod;
                }

                if (states.LastOrDefault(m1 => m1.AuthStatus == AuthMethodStatus.VerificationCodeRequired) != null)
                {
                    return GlobalAuthStatus.VerificationCodeRequired;
                }
                
                if (states.LastOrDefault(m1 => m1.AuthStatus == AuthMethodStatus.VerificationCodeRequiredTotp) != null)
                {
                    return GlobalAuthStatus.VerificationCodeRequiredTotp;
                }

                m = states.LastOrDefault(m1 => m1.AuthStatus == AuthMethodStatus.NeedCredential);
                if (m != null)
                {
                    return GlobalAuthStatus.NeedCredential;
                }

                // Here a SingleSignOn-type method that was never tried also counts as single
                // sign-on being required.
                m = states.LastOrDefault(m1 => m1.AuthStatus == AuthMethodStatus.SingleSignOnRequired
                                                || (m1.Type == AuthMethodType.SingleSignOn && m1.AuthStatus == AuthMethodStatus.NotTried));

                if (m != null)
                {
                    // single sign on just means we can't log in via userpass, or
                    // single sign on just means it wasn't attempted anyway so return this as the reason. No functional change.
                    return GlobalAuthStatus.SingleSignOnRequired;
                }

                // The verification-code, lockout, password, binding and refresh statuses from here
                // down are only considered when no method is Integrated.
                m = states.LastOrDefault(m1 => m1.AuthStatus == AuthMethodStatus.InvalidVerificationCode);
                if (m != null)
                {
                    return GlobalAuthStatus.InvalidVerificationCode;
                }

                m = states.LastOrDefault(m1 => m1.AuthStatus == AuthMethodStatus.VerificationCodeExpired);
                if (m != null)
                {
                    return GlobalAuthStatus.VerificationCodeExpired;
                }

                m = states.LastOrDefault(m1 => m1.AuthStatus == AuthMethodStatus.VerificationCodeTooManyAttempts);
                if (m != null)
                {
                    return GlobalAuthStatus.VerificationCodeTooManyAttempts;
                }

                m = states.LastOrDefault(m1 => m1.AuthStatus == AuthMethodStatus.TwoStepAuthenticationNotSupported);
                if (m != null)
                {
                    return GlobalAuthStatus.TwoStepAuthenticationNotSupported;
                }

                m = states.LastOrDefault(m1 => m1.AuthStatus == AuthMethodStatus.AccessKeyCannotBeRefreshed);
                if (m != null)
                {
                    return GlobalAuthStatus.AccessKeyCannotBeRefreshed;
                }

                m = states.LastOrDefault(m1 => m1.AuthStatus == AuthMethodStatus.AccountLockedOut);
                if (m != null)
                {
                    return GlobalAuthStatus.AccountLockedOut;
                }

                m = states.LastOrDefault(m1 => m1.AuthStatus == AuthMethodStatus.PasswordExpired);
                if (m != null)
                {
                    return GlobalAuthStatus.PasswordExpired;
                }

                m = states.LastOrDefault(m1 => m1.AuthStatus == AuthMethodStatus.RemoteWipeRequested);
                if (m != null)
                {
                    return GlobalAuthStatus.RemoteWipeRequested;
                }

                m = states.LastOrDefault(m1 => m1.AuthStatus == AuthMethodStatus.TooManyBindings);
                if (m != null)
                {
                    return GlobalAuthStatus.TooManyBindings;
                }

                m = states.LastOrDefault(m1 => m1.AuthStatus == AuthMethodStatus.NoInternetConnection);
                if (m != null)
                {
                    return GlobalAuthStatus.NoInternetConnection;
                }
                
                m = states.LastOrDefault(m1 => m1.AuthStatus == AuthMethodStatus.EndOfLifeExpired);
                if (m != null)
                {
                    return GlobalAuthStatus.EndOfLifeExpired;
                }
				
                m = states.LastOrDefault(m1 => m1.AuthStatus == AuthMethodStatus.ApplicationDisabled);
                if (m != null)
                {
                    return GlobalAuthStatus.ApplicationDisabled;
                }
            }

            // Statuses not tested above, such as NotTried, reach this point; only an explicit
            // Failed method turns the result into Failed.
            AuthMethod fallbackFailureMethod = states.LastOrDefault(m => m.AuthStatus == AuthMethodStatus.Failed);
            if (fallbackFailureMethod != null)
            {
                return GlobalAuthStatus.Failed;
            }

            // With no Failed method the result is Succeeded, e.g. a list of only NotTried methods
            // that is neither a lone Integrated method nor includes a SingleSignOn-type method.
            return GlobalAuthStatus.Succeeded;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // Reference equality short-circuits; the exact-type check below keeps an instance of a
            // derived type from equalling a base instance.
            if (obj == this)
            {
                return true;
            }

            if (GetType() != obj.GetType())
            {
                return false;
            }

            return Equals(obj as AuthState);
        }

        public override int GetHashCode()
        {
            // Built only from GlobalStatus, which Equals also compares, so equal instances always
            // share a hash.
            return GlobalStatus.GetHashCode();
        }

        #region IEquatable Members
        /// <summary>
        /// Compares EffectiveMethodType, GlobalStatus and the methods by position and Type only, so
        /// two states whose methods differ only in status, ExtraValue or attention message are
        /// equal.
        /// </summary>
        public bool Equals(AuthState other)
        {
            if (other == null)
            {
                return false;
            }

            if (EffectiveMethodType != other.EffectiveMethodType)
            {
                return false;
            }

            // A null Methods never equals an array, not even an empty one.
            if (GlobalStatus != other.GlobalStatus ||
                (Methods == null && other.Methods != null) ||
                (Methods != null && other.Methods == null))
            {
                return false;
            }

            if (Methods != null && other.Methods != null)
            {
                if (Methods.Length != other.Methods.Length)
                {
                    return false;
                }

                for (int t = 0; t < Methods.Length; t++)
                {
                    if (Methods[t].Type != other.Methods[t].Type)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
        #endregion

        public override string ToString()
        {
            StringBuilder buff = new StringBuilder();
            buff.Append("[GlobalStatus = ");
            buff.Append(GlobalStatus);
            buff.Append(", EffectiveMethodType = ");
            buff.Append(EffectiveMethodType);
            buff.Append("] - Available methods: ");
            // Each method is appended through its own ToString and followed by a comma separator;
            // nothing is listed when Methods is null or empty.
            if (Methods != null && Methods.Length > 0)
            {
                foreach (AuthMethod m in Methods)
                {
                    buff.Append(m);
                    buff.Append(", ");
                }
            }
            return buff.ToString();
        }
    }
}
