/*
 * Bundles the dependencies that a notification handler needs into one object, which handler
 * constructors read from. Each shorter constructor chains to the five-argument one and passes null
 * for every dependency it leaves out, so an omitted member is always null. The properties are
 * settable, so callers can also fill in or replace members after construction.
 */
using Evrania.Services.Windows.Interfaces;
using Evrania.Services.Windows.Model;
using Evrania.Services.Windows.Model.Configuration;

namespace Evrania.Services.Windows.Core.Modules.Outlook.Notifications
{
    /// <summary>
    /// Parameters to construct a notification handler object.
    /// </summary>
    public class NotificationHandlerParameters
    {
        public IOutlookCallback OutlookCallback { get; set; }
        public ClientSessionId ClientSessionId { get; set; }
        public IMsoService MsoService { get; set; }
        public IMailRepository MailRepository { get; set; }
        /// <summary>
        /// Stays null unless it is passed to one of the two overloads that take a ConfigMgr.
        /// </summary>
        public ConfigMgr ConfigManager { get; set; }

        /// <summary>
        /// Sets only the callback; the session id, service, repository and config manager all stay
        /// null.
        /// </summary>
        public NotificationHandlerParameters(IOutlookCallback outlookCallback) :
            this(outlookCallback, null, null, null, null)
        {
        }

        public NotificationHandlerParameters(IOutlookCallback outlookCallback, IMsoService msoService,
            ClientSessionId clientSessionId) :
            this(outlookCallback, msoService, clientSessionId, null, null)
        {
        }

        public NotificationHandlerParameters(IOutlookCallback outlookCallback, IMsoService msoService,
            ClientSessionId clientSessionId, IMailRepository mailRepository) :
            this(outlookCallback, msoService, clientSessionId, mailRepository, null)
        {
        }

        /// <summary>
        /// This overload and the one above differ only in the type of the fourth argument, so a
        /// literal null there cannot pick between them and needs a cast.
        /// </summary>
        public NotificationHandlerParameters(IOutlookCallback outlookCallback, IMsoService msoService,
            ClientSessionId clientSessionId, ConfigMgr configManager) :
            this(outlookCallback, msoService, clientSessionId, null, configManager)
        {
        }

        /// <summary>
        /// This is the only constructor that assigns the members; every other overload reaches it
        /// by chaining.
        /// </summary>
        public NotificationHandlerParameters(IOutlookCallback outlookCallback, IMsoService msoService,
            ClientSessionId clientSessionId, IMailRepository mailRepository, ConfigMgr configManager)
        {
            OutlookCallback = outlookCallback;
            MsoService = msoService;
            ClientSessionId = clientSessionId;
            MailRepository = mailRepository;
            ConfigManager = configManager;
        }
    }
}
