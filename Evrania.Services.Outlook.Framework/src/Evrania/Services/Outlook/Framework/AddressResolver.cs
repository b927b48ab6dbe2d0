/*
 * Converts an Outlook AddressEntry into a MailAddress, choosing a path from the entry's Type and
 * its late-bound AddressEntryUserType. Exchange users get their primary SMTP address. Exchange and
 * Outlook distribution lists are expanded recursively into one shared UniqueList of members, and
 * anything else falls back to the entry's name and raw address. ResolveEntry passes that list and
 * a depth counter along, sending each member back to the user or list resolvers. COM objects
 * fetched along the way are wrapped in ComObj using blocks so each is disposed once its step
 * finishes.
 */
using System;
using Microsoft.CSharp.RuntimeBinder;
using Microsoft.Office.Interop.Outlook;
using Evrania.Logging;
using Evrania.Services.Outlook.Extension.Common;
using Evrania.Services.Outlook.Framework.Mapi;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Outlook.Framework
{
    public class AddressResolver
    {
        private static readonly ILog log = Log.Default.GetLogger<AddressResolver>();

        /// <summary>
        /// Never returns null: any path that leaves result null ends in a MailAddress built from
        /// the entry's Name and Address, with ExchangeAddress set to that same Address.
        /// </summary>
        public static MailAddress Resolve(AddressEntry ae)
        {
            MailAddress result = null;

            if (ae.Type == "MAPIPDL")
            {
                // Casting to dynamic binds AddressEntryUserType at run time; the value is then
                // cast to the private enum. A MAPIPDL entry of any other user type leaves result
                // null and takes the default at the end.
                dynamic entry = ae;
                if ((OlAddressEntryUserType) entry.AddressEntryUserType == OlAddressEntryUserType.olOutlookDistributionListAddressEntry)
                {
                    result = ResolveOutlookDistributionList(entry);
                }
            }

            if (ae.Type == "EX")
            {
                // A RuntimeBinderException from the late-bound property is swallowed so the MAPI
                // lookup below still runs for EX entries.
                try
                {
                    dynamic entry = ae;
                    switch ((OlAddressEntryUserType) entry.AddressEntryUserType)
                    {
                        case OlAddressEntryUserType.olExchangeUserAddressEntry:
                            result = ResolveUser(entry);
                            break;
                        case OlAddressEntryUserType.olExchangeDistributionListAddressEntry:
                            result = ResolveDistributionList(entry);
                            break;
                    }
                }
                catch (RuntimeBinderException)
                {
                    // DynamicObject AddressEntryUserType is not supported here. Do nothing
                }

                // Reached when binding failed, when the user type matched neither case, or when
                // ResolveUser found no SMTP address. A null from ResolveExAddress is also caught
                // by the final fallback.
                if (result == null)
                {
                    // try to resolve the address using MAPI utils
                    var resolver = new MapiUtils();
                    result = resolver.ResolveExAddress(ae.Address);
                }
            }

            return result ?? new MailAddress(ae.Name, ae.Address) { ExchangeAddress = ae.Address };
        }

        /// <summary>
        /// A private copy of the user-type numbers, so the integer read through dynamic can be cast
        /// and switched on. For example, a value of 11 selects the Outlook distribution list path
        /// and 0 selects the Exchange user path.
        /// </summary>
        private enum OlAddressEntryUserType
        {
            olSmtpAddressEntry = 30,
            olExchangeAgentAddressEntry = 3,
            olExchangeDistributionListAddressEntry = 1,
            olExchangeOrganizationAddressEntry = 4,
            olExchangePublicFolderAddressEntry = 2,
            olExchangeRemoteUserAddressEntry = 5,
            olExchangeUserAddressEntry = 0,
            olLdapAddressEntry = 20,
            olOtherAddressEntry = 40,
            olOutlookContactAddressEntry = 10,
            olOutlookDistributionListAddressEntry = 11
        }

        /// <summary>
        /// Returns null when GetExchangeUser yields nothing or the primary SMTP address is null or
        /// empty, so callers can fall back. On success the name comes from the entry, the address
        /// is the SMTP address, and ExchangeAddress keeps the entry's original address.
        /// </summary>
        private static MailAddress ResolveUser(dynamic address)
        {
            using (ComObj<dynamic> user = new ComObj<dynamic>(address.GetExchangeUser()))
            {
                if (user.Value != null)
                {
                    string exchangeAddress = Convert.ToString(user.Value.PrimarySmtpAddress);

                    if (!string.IsNullOrEmpty(exchangeAddress))
                    {
                        return new MailAddress(address.Name, exchangeAddress)
                        {
                            ExchangeAddress = address.Address
                        };
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Members are gathered first through the recursive overload at depth 0. The Exchange list
        /// is then fetched again to read its PrimarySmtpAddress as the list's own address.
        /// </summary>
        private static MailAddress ResolveDistributionList(dynamic address)
        {
            UniqueList<MailAddress> container = new UniqueList<MailAddress>();
            ResolveDistributionList(address, container, 0);

            using (ComObj<dynamic> distList = new ComObj<dynamic>(address.GetExchangeDistributionList()))
            {
                var exchangeAddress = new MailAddress(address.Name, distList.Value.PrimarySmtpAddress)
                {
                    ExchangeAddress = address.Address,
                    IsDistributionList = true,
                };
                exchangeAddress.DistributionListMembers = container.ToArray();

                return exchangeAddress;
            }
        }

        /// <summary>
        /// No Exchange object is consulted here, so Address and ExchangeAddress both take the
        /// entry's own Address.
        /// </summary>
        private static MailAddress ResolveOutlookDistributionList(dynamic address)
        {
            UniqueList<MailAddress> container = new UniqueList<MailAddress>();
            ResolveOutlookDistributionList(address, container, 0);

            return new MailAddress()
            {
                DisplayName = address.Name,
                Address = address.Address,
                DistributionListMembers = container.ToArray(),
                ExchangeAddress = address.Address,
                IsDistributionList = true
            };
        }

        private static void ResolveOutlookDistributionList(dynamic address, UniqueList<MailAddress> membersContainer, int depth)
        {
            // A top-level call starts at 0 and each nested list adds 1, so nesting depths 0
            // through 10 are expanded and depth 11 returns at once. This ends recursion when lists
            // contain one another.
            if (depth > 10) return;

            using (ComObj<dynamic> members = new ComObj<dynamic>(address.Members))
            {
                // When the wrapper reports IsValid false, this list adds no members.
                if (!members.IsValid) return;
                foreach (AddressEntry entry in members.Value)
                {
                    using (new ComObj<AddressEntry>(entry, true))
                    {
                        ResolveEntry(entry, membersContainer, depth);
                    }
                }
            }
        }

        private static void ResolveDistributionList(dynamic address, UniqueList<MailAddress> membersContainer, int depth)
        {
            if (depth > 10) return;

            using (ComObj<dynamic> distList = new ComObj<dynamic>(address.GetExchangeDistributionList()))
            {
                if (!distList.IsValid) return;

                using (ComObj<dynamic> members = new ComObj<dynamic>(distList.Value.Members))
                {
                    if (!members.IsValid) return;

                    foreach (AddressEntry entry in members.Value)
                    {
                        ResolveEntry(entry, membersContainer, depth);
                    }
                }
            }
        }

        /// <summary>
        /// Plain SMTP and Outlook contact entries are added with their name and raw address.
        /// Exchange users go through ResolveUser and are skipped when it returns null. Nested lists
        /// recurse with depth + 1 into the same container.
        /// </summary>
        private static void ResolveEntry(AddressEntry ae, UniqueList<MailAddress> membersContainer, int depth)
        {
            using (new ComObj<AddressEntry>(ae, true))
            {
                dynamic entry = ae;
                OlAddressEntryUserType userType = (OlAddressEntryUserType) entry.AddressEntryUserType;
                switch (userType)
                {
                    case OlAddressEntryUserType.olSmtpAddressEntry:
                        membersContainer.Add(new MailAddress(entry.Name, entry.Address));
                        break;
                    case OlAddressEntryUserType.olExchangeUserAddressEntry:
                        MailAddress mailAddress = ResolveUser(entry);
                        if (mailAddress != null)
                        {
                            membersContainer.Add(mailAddress);
                        }
                        break;
                    case OlAddressEntryUserType.olOutlookContactAddressEntry:
                        membersContainer.Add(new MailAddress(entry.Name, entry.Address));
                        break;
                    case OlAddressEntryUserType.olOutlookDistributionListAddressEntry:
                        ResolveOutlookDistributionList(entry, membersContainer, depth + 1);
                        break;
                    case OlAddressEntryUserType.olExchangeDistributionListAddressEntry:
                        ResolveDistributionList(entry, membersContainer, depth + 1);
                        break;
                    // Other user types, such as public folders or LDAP entries, add nothing and
                    // are only logged.
                    default:
                        if (log.IsErrorEnabled)
                        {
                            log.Error("ResolveEntry: Unhandled user type = {0}", userType.ToString());
                        }
                        break;
                }
            }
        }
    }
}
