using System;

using Evrania.Services.Outlook.UI.Infrastructure.Models;

namespace Evrania.Services.Outlook.UI.Infrastructure
{
    /// <summary>
    /// Represents a rejected message item view model.
    /// </summary>
    public class RejectedMessageItemViewModel : BaseDataItemViewModel
    {
        /// <summary>
        /// One row in the rejected-message list; every property raises a change notice so list
        /// cells refresh on edit.
        /// </summary>
        string _info;
        string _to;
        string _remoteName;
        /// <summary>
        /// Backing field for RemoteEhlo; the name differs from the property name.
        /// </summary>
        string _remoteIEhlo;
        string _description;
        /// <summary>
        /// Type is a raw numeric rejection code with no mapping in this class.
        /// </summary>
        long _type;
        string _ip;
        string _from;
        DateTime _createTime;

        /// <summary>
        /// Gets and sets the create time.
        /// </summary>
        public DateTime CreateTime
        {
            // The DateTime is stored as given, with no conversion of its kind or time zone.
            get { return _createTime; }
            set { SetProperty(ref _createTime, value); }
        }

        /// <summary>
        /// Gets and sets the email address of the sender.
        /// </summary>
        public string From
        {
            get { return _from; }
            set { SetProperty(ref _from, value); }
        }

        /// <summary>
        /// Gets and sets the IP address of the request.
        /// </summary>
        public string IP
        {
            get { return _ip; }
            set { SetProperty(ref _ip, value); }
        }

        /// <summary>
        /// Gets and sets the type of rejection.
        /// </summary>
        public long Type
        {
            get { return _type; }
            set { SetProperty(ref _type, value); }
        }

        /// <summary>
        /// Gets and sets the description of the rejection.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set { SetProperty(ref _description, value); }
        }

        /// <summary>
        /// Gets and sets the rejected entity's ehlo name.
        /// </summary>
        public string RemoteEhlo
        {
            get { return _remoteIEhlo; }
            set { SetProperty(ref _remoteIEhlo, value); }
        }

        /// <summary>
        /// Gets and set the rejected entity's name.
        /// </summary>
        public string RemoteName
        {
            get { return _remoteName; }
            set { SetProperty(ref _remoteName, value); }
        }

        /// <summary>
        /// Gets and sets the email addresses of the recipient(s).
        /// </summary>
        public string To
        {
            get { return _to; }
            set { SetProperty(ref _to, value); }
        }

        /// <summary>
        /// Gets and sets any extra information about the reception.
        /// </summary>
        public string Info
        {
            get { return _info; }
            set { SetProperty(ref _info, value); }
        }
    }
}
