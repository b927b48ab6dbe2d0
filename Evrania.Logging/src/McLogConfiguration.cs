using System;
using Evrania.Logging.Application;
using Evrania.Logging.Model;

namespace Evrania.Logging
{
    /// <summary>
    /// Configuration object of the parameterized log output. Is here for usage simplicity. Please use ModernMini pattern instead!!!
    /// </summary>
    [Obsolete("Please user ModernMini instead")]
    public class McLogConfiguration
    {
        /// <summary>
        /// Holds no state of its own; every property reads and writes through this configuration.
        /// </summary>
        private readonly ILoggingConfiguration _config;
        public McLogConfiguration(ILoggingConfiguration config)
        {
            _config = config;
        }

        /// <summary>
        /// aCode property of the log output
        /// </summary>
        public string RequestUid
        {
            // Each property maps to one fixed parameter key, here "aCode"; RequestGuid shares the
            // same key.
            get { return _config.GetParameter("aCode"); }
            set { _config.AddParameter("aCode", value); }
        }

        /// <summary>
        /// aCode property of the log output as a GUID
        /// </summary>
        public Guid RequestGuid
        {
            // A null parameter reads as Guid.Empty. Any other string that is not a valid GUID
            // makes the Guid constructor throw.
            get
            {
                var stringGuid = RequestUid;
                return stringGuid == null ? Guid.Empty : new Guid(stringGuid);
            }
            set
            {
                // Guid.Empty is stored as null, so it reads back as Guid.Empty and not as an
                // all-zero string.
                RequestUid = value == Guid.Empty ? null : value.ToString();
            }
        }

        /// <summary>
        /// bCode property of the log output
        /// </summary>
        public string CustomerCode
        {
            get { return _config.GetParameter("bCode"); }
            set { _config.AddParameter("bCode", value); }
        }

        /// <summary>
        /// cCode property of the log output
        /// </summary>
        public string SmtpAddress
        {
            get { return _config.GetParameter("cCode"); }
            set { _config.AddParameter("cCode", value); }
        }

        /// <summary>
        /// dCode property of the log output
        /// </summary>
        public string CallerIpAddress
        {
            get { return _config.GetParameter("dCode"); }
            set { _config.AddParameter("dCode", value); }
        }

        /// <summary>
        /// eCode property of the log output
        /// </summary>
        public string WebMethodName
        {
            get { return _config.GetParameter("eCode"); }
            set { _config.AddParameter("eCode", value); }
        }

        /// <summary>
        /// Convenient method which sets log output parameters in a meaningful order
        /// </summary>
        public void SetContext(Guid requestId, string customerCode, string smtpAddress, string callerIp, string webMethodName)
        {
            // The values are added in this fixed sequence, request id first and web method name
            // last.
            RequestGuid = requestId;
            CustomerCode = customerCode;
            SmtpAddress = smtpAddress;
            CallerIpAddress = callerIp;
            WebMethodName = webMethodName;
        }

        /// <summary>
        /// Convenient method which sets log output parameters in a meaningful order
        /// </summary>
        public void SetContext(string requestId, string customerCode, string smtpAddress, string callerIp, string webMethodName)
        {
            // The string is stored as given. RequestGuid will throw on read if it is not a valid
            // GUID.
            RequestUid = requestId;
            CustomerCode = customerCode;
            SmtpAddress = smtpAddress;
            CallerIpAddress = callerIp;
            WebMethodName = webMethodName;
        }
    }
}
