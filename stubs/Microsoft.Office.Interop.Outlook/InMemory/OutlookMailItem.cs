// Stand-in for the mail client's mail items (Microsoft.Office.Interop.Outlook): a plain in-memory message for the
// example host and the tests, with its recipients, attachments, custom properties and properties by schema name.
// Saving stores it in its folder (Drafts by default), Send raises the application's ItemSend and, unless a handler
// cancels, marks it sent and moves it to Sent Items. Reply, ReplyAll and Forward raise the item's events of those
// names (a handler may cancel). It also serves as a post (IPM.Post) created in a folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Microsoft.Office.Interop.Outlook.InMemory
{
    public class OutlookMailItem : MailItem, PostItem
    {
        private readonly OutlookApplication _application;
        private OutlookFolder _folder;
        private OutlookFolder _saveTo;
        private string _entryId;
        private ItemEvents_10_ReplyEventHandler _reply;
        private ItemEvents_10_ReplyAllEventHandler _replyAll;
        private ItemEvents_10_ForwardEventHandler _forward;

        /// <summary>A new, unsaved item; Save stores it in saveTo, or in Drafts when none is given.</summary>
        public OutlookMailItem(OutlookApplication application, OutlookFolder saveTo = null)
        {
            _application = application;
            _saveTo = saveTo;
            Recipients = new OutlookRecipients();
            ReplyRecipients = new OutlookRecipients();
            Attachments = new OutlookAttachments();
            UserProperties = new OutlookUserProperties();
            PropertyAccessor = new OutlookPropertyAccessor();
            Actions = new OutlookActions(this);
            MessageClass = "IPM.Note";
            Subject = string.Empty;
            Body = string.Empty;
            HTMLBody = string.Empty;
            BodyFormat = OlBodyFormat.olFormatHTML;
            Importance = OlImportance.olImportanceNormal;
            Sensitivity = OlSensitivity.olNormal;
            ConversationIndex = OutlookNameSpace.NewId();
            CreationTime = DateTime.Now;
            LastModificationTime = CreationTime;
        }

        public Actions Actions { get; }

        public Attachments Attachments { get; }

        public Recipients Recipients { get; }

        public Recipients ReplyRecipients { get; }

        public UserProperties UserProperties { get; }

        public PropertyAccessor PropertyAccessor { get; }

        /// <summary>The folder holding the item; null while it is not saved.</summary>
        public dynamic Parent => _folder;

        /// <summary>The item's window: the one showing it, else a new one that is not shown yet.</summary>
        public Inspector GetInspector => _application.InspectorFor(this);

        /// <summary>Empty until the item is first saved.</summary>
        public string EntryID => _entryId ?? string.Empty;

        public string MessageClass { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public string HTMLBody { get; set; }

        public OlBodyFormat BodyFormat { get; set; }

        public string To
        {
            get => Names(OlMailRecipientType.olTo);
            set => SetNames(OlMailRecipientType.olTo, value);
        }

        public string CC
        {
            get => Names(OlMailRecipientType.olCC);
            set => SetNames(OlMailRecipientType.olCC, value);
        }

        public string BCC
        {
            get => Names(OlMailRecipientType.olBCC);
            set => SetNames(OlMailRecipientType.olBCC, value);
        }

        public OlImportance Importance { get; set; }

        public OlSensitivity Sensitivity { get; set; }

        public string ConversationIndex { get; private set; }

        /// <summary>The sender (host side: set it on received mail).</summary>
        public AddressEntry Sender { get; set; }

        public string SenderName => Sender?.Name ?? string.Empty;

        public string SenderEmailAddress => Sender?.Address ?? string.Empty;

        public string SenderEmailType => Sender?.Type ?? string.Empty;

        public bool Sent { get; private set; }

        public bool Saved { get; private set; }

        public bool UnRead { get; set; }

        public bool ReadReceiptRequested { get; set; }

        public bool OriginatorDeliveryReportRequested { get; set; }

        public DateTime CreationTime { get; }

        public DateTime LastModificationTime { get; private set; }

        public DateTime ReceivedTime { get; private set; }

        public DateTime SentOn { get; private set; }

        public DateTime DeferredDeliveryTime { get; set; }

        /// <summary>Raises the application's ItemSend; unless a handler cancels, the item is sent and moved to Sent Items.</summary>
        public void Send()
        {
            if (!_application.RaiseItemSend(this))
            {
                return;
            }
            Sent = true;
            SentOn = DateTime.Now;
            MoveTo(((OutlookNameSpace)_application.Session).DefaultFolder(OlDefaultFolders.olFolderSentMail));
        }

        /// <summary>Posts the item in its folder: it is stored there as sent, without being sent to anyone.</summary>
        public void Post()
        {
            Sent = true;
            SentOn = DateTime.Now;
            Save();
        }

        public void Save()
        {
            if (_folder == null)
            {
                MoveTo(_saveTo ?? ((OutlookNameSpace)_application.Session).DefaultFolder(OlDefaultFolders.olFolderDrafts));
            }
            Saved = true;
            LastModificationTime = DateTime.Now;
        }

        /// <summary>Writes the item to the file as text: its header fields, a blank line and its body.</summary>
        public void SaveAs(string Path, object Type)
        {
            var text = new StringBuilder();
            text.Append("From: ").Append(SenderName).Append(" <").Append(SenderEmailAddress).Append(">\r\n");
            text.Append("To: ").Append(To).Append("\r\n");
            text.Append("Cc: ").Append(CC).Append("\r\n");
            text.Append("Subject: ").Append(Subject).Append("\r\n\r\n");
            text.Append(BodyFormat == OlBodyFormat.olFormatHTML ? HTMLBody : Body);
            File.WriteAllText(Path, text.ToString());
        }

        /// <summary>Moves the item to Deleted Items; an item there is removed for good.</summary>
        public void Delete()
        {
            var deletedItems = ((OutlookNameSpace)_application.Session).DefaultFolder(OlDefaultFolders.olFolderDeletedItems);
            if (_folder == deletedItems || _folder == null)
            {
                _folder?.Contents.Remove(this);
                _folder = null;
            }
            else
            {
                MoveTo(deletedItems);
            }
        }

        public void Display(object Modal)
        {
            _application.Display(this);
        }

        /// <summary>Closes the item's window, saving the item first with olSave.</summary>
        public void Close(OlInspectorClose SaveMode)
        {
            var inspector = (_Inspector)((OutlookInspectors)_application.Inspectors).Showing(this);
            if (inspector != null)
            {
                inspector.Close(SaveMode);
            }
            else if (SaveMode == OlInspectorClose.olSave)
            {
                Save();
            }
        }

        /// <summary>A copy of the item, saved in the same folder.</summary>
        public dynamic Copy()
        {
            var copy = CopyContent(new OutlookMailItem(_application, _folder ?? _saveTo), Subject);
            ((OutlookRecipients)copy.Recipients).CopyFrom((OutlookRecipients)Recipients);
            copy.Sender = Sender;
            copy.Sent = Sent;
            copy.SentOn = SentOn;
            copy.ReceivedTime = ReceivedTime;
            copy.Save();
            return copy;
        }

        /// <summary>Moves the item to the folder; returns the moved item.</summary>
        public dynamic Move(MAPIFolder DestFldr)
        {
            MoveTo((OutlookFolder)DestFldr);
            return this;
        }

        event ItemEvents_10_ReplyEventHandler ItemEvents_10_Event.Reply
        {
            add { _reply += value; }
            remove { _reply -= value; }
        }

        event ItemEvents_10_ReplyAllEventHandler ItemEvents_10_Event.ReplyAll
        {
            add { _replyAll += value; }
            remove { _replyAll -= value; }
        }

        event ItemEvents_10_ForwardEventHandler ItemEvents_10_Event.Forward
        {
            add { _forward += value; }
            remove { _forward -= value; }
        }

        /// <summary>
        /// A new reply to the sender, with the subject "RE: " + Subject and the original body; raises Reply, and
        /// when a handler cancels, no reply is made (null).
        /// </summary>
        public MailItem Reply()
        {
            var reply = NewReply();
            var cancel = false;
            _reply?.Invoke(reply, ref cancel);
            return cancel ? null : reply;
        }

        /// <summary>A new reply to the sender and the other To and Cc recipients; raises ReplyAll (cancel: null).</summary>
        public MailItem ReplyAll()
        {
            var reply = NewReply();
            foreach (OutlookRecipient recipient in Recipients)
            {
                if (recipient.Type != (int)OlMailRecipientType.olBCC && !string.Equals(recipient.Address, SenderEmailAddress, StringComparison.OrdinalIgnoreCase))
                {
                    reply.Recipients.Add(recipient.Address).Type = recipient.Type;
                }
            }
            var cancel = false;
            _replyAll?.Invoke(reply, ref cancel);
            return cancel ? null : reply;
        }

        /// <summary>
        /// A new message without recipients, with the subject "FW: " + Subject, the body and the attachments;
        /// raises Forward (cancel: null).
        /// </summary>
        public MailItem Forward()
        {
            var forward = CopyContent(new OutlookMailItem(_application), "FW: " + Subject);
            var cancel = false;
            _forward?.Invoke(forward, ref cancel);
            return cancel ? null : forward;
        }

        /// <summary>Stores a received item in the folder: received now, unread, sent.</summary>
        internal void Receive(OutlookFolder inbox)
        {
            Sent = true;
            UnRead = true;
            ReceivedTime = DateTime.Now;
            if (SentOn == default)
            {
                SentOn = ReceivedTime;
            }
            MoveTo(inbox);
            Saved = true;
        }

        private void MoveTo(OutlookFolder folder)
        {
            _folder?.Contents.Remove(this);
            _folder = folder;
            _saveTo = folder;
            if (_entryId == null)
            {
                _entryId = OutlookNameSpace.NewId();
            }
            folder.Contents.Add(this);
        }

        private OutlookMailItem NewReply()
        {
            var reply = CopyContent(new OutlookMailItem(_application), "RE: " + Subject, withAttachments: false);
            reply.Recipients.Add(SenderEmailAddress);
            return reply;
        }

        private OutlookMailItem CopyContent(OutlookMailItem target, string subject, bool withAttachments = true)
        {
            target.Subject = subject;
            target.Body = Body;
            target.HTMLBody = HTMLBody;
            target.BodyFormat = BodyFormat;
            target.Importance = Importance;
            target.Sensitivity = Sensitivity;
            target.MessageClass = MessageClass;
            if (withAttachments)
            {
                ((OutlookAttachments)target.Attachments).CopyFrom((OutlookAttachments)Attachments);
            }
            return target;
        }

        private string Names(OlMailRecipientType type)
        {
            return string.Join("; ", Recipients.Cast<OutlookRecipient>().Where(r => r.Type == (int)type).Select(r => r.Name));
        }

        private void SetNames(OlMailRecipientType type, string names)
        {
            var recipients = (OutlookRecipients)Recipients;
            recipients.RemoveAll(type);
            foreach (var name in (names ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(n => n.Trim()).Where(n => n.Length > 0))
            {
                recipients.Add(name).Type = (int)type;
            }
        }
    }

    /// <summary>The item's actions: 1 Reply, 2 Reply to All, 3 Forward (by index or name).</summary>
    public class OutlookActions : Actions
    {
        private readonly OutlookAction[] _actions;

        internal OutlookActions(OutlookMailItem item)
        {
            _actions = new[]
            {
                new OutlookAction("Reply", item.Reply),
                new OutlookAction("Reply to All", item.ReplyAll),
                new OutlookAction("Forward", item.Forward),
            };
        }

        public Action this[object Index] => Index is string name
            ? _actions.First(a => a.Name == name)
            : _actions[Convert.ToInt32(Index) - 1];

        public IEnumerator GetEnumerator()
        {
            return _actions.GetEnumerator();
        }
    }

    public class OutlookAction : Action
    {
        private readonly Func<MailItem> _execute;

        internal OutlookAction(string name, Func<MailItem> execute)
        {
            Name = name;
            _execute = execute;
        }

        internal string Name { get; }

        public dynamic Execute()
        {
            return _execute();
        }
    }

    /// <summary>The recipients of an item; Item is 1-based; Add makes a To recipient.</summary>
    public class OutlookRecipients : Recipients
    {
        private readonly List<OutlookRecipient> _recipients = new List<OutlookRecipient>();

        public int Count => _recipients.Count;

        public Recipient this[object Index] => _recipients[Convert.ToInt32(Index) - 1];

        public Recipient Add(string Name)
        {
            var recipient = new OutlookRecipient(Name);
            _recipients.Add(recipient);
            return recipient;
        }

        public void Remove(int Index)
        {
            _recipients.RemoveAt(Index - 1);
        }

        public bool ResolveAll()
        {
            return _recipients.All(r => r.Resolve());
        }

        public IEnumerator GetEnumerator()
        {
            return _recipients.ToList().GetEnumerator();
        }

        internal void RemoveAll(OlMailRecipientType type)
        {
            _recipients.RemoveAll(r => r.Type == (int)type);
        }

        internal void CopyFrom(OutlookRecipients other)
        {
            foreach (var recipient in other._recipients)
            {
                Add(recipient.Address).Type = recipient.Type;
            }
        }
    }

    /// <summary>A recipient given by an e-mail address (resolved) or by a name (unresolved until it holds an '@').</summary>
    public class OutlookRecipient : Recipient
    {
        internal OutlookRecipient(string nameOrAddress)
        {
            Name = nameOrAddress;
            Address = nameOrAddress;
            Type = (int)OlMailRecipientType.olTo;
        }

        public string Name { get; }

        public string Address { get; }

        public int Type { get; set; }

        public AddressEntry AddressEntry => new OutlookAddressEntry(Name, Address);

        public bool Resolved { get; private set; }

        public bool Resolve()
        {
            Resolved = Address.Contains("@");
            return Resolved;
        }
    }

    /// <summary>An SMTP address book entry (no Exchange user behind it).</summary>
    public class OutlookAddressEntry : AddressEntry
    {
        public OutlookAddressEntry(string name, string address)
        {
            Name = name;
            Address = address;
            Type = "SMTP";
            PropertyAccessor = new OutlookPropertyAccessor();
        }

        public string Address { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public ExchangeUser GetExchangeUser()
        {
            return null;
        }

        public OlAddressEntryUserType AddressEntryUserType => OlAddressEntryUserType.olSmtpAddressEntry;

        public PropertyAccessor PropertyAccessor { get; }
    }

    /// <summary>The attachments of an item; Item is 1-based; Add attaches a copy of a file.</summary>
    public class OutlookAttachments : Attachments
    {
        private readonly List<OutlookAttachment> _attachments = new List<OutlookAttachment>();

        public int Count => _attachments.Count;

        public Attachment this[object Index] => _attachments[Convert.ToInt32(Index) - 1];

        /// <summary>Attaches the file at Source (a path), at Position (1-based) when given, named DisplayName when given.</summary>
        public Attachment Add(object Source, object Type, object Position, object DisplayName)
        {
            if (!(Source is string path))
            {
                throw new COMException("The stand-in attaches files only.");
            }
            var attachment = new OutlookAttachment(this, System.IO.Path.GetFileName(path), File.ReadAllBytes(path));
            if (DisplayName is string displayName)
            {
                attachment.DisplayName = displayName;
            }
            var position = Position is int p && p >= 1 && p <= _attachments.Count ? p - 1 : _attachments.Count;
            _attachments.Insert(position, attachment);
            return attachment;
        }

        public void Remove(int Index)
        {
            _attachments.RemoveAt(Index - 1);
        }

        public IEnumerator GetEnumerator()
        {
            return _attachments.ToList().GetEnumerator();
        }

        internal void Delete(OutlookAttachment attachment)
        {
            _attachments.Remove(attachment);
        }

        internal void CopyFrom(OutlookAttachments other)
        {
            foreach (var attachment in other._attachments)
            {
                _attachments.Add(new OutlookAttachment(this, attachment.FileName, attachment.Content) { DisplayName = attachment.DisplayName });
            }
        }
    }

    public class OutlookAttachment : Attachment
    {
        private readonly OutlookAttachments _owner;

        internal OutlookAttachment(OutlookAttachments owner, string fileName, byte[] content)
        {
            _owner = owner;
            FileName = fileName;
            DisplayName = fileName;
            Content = content;
        }

        internal byte[] Content { get; }

        public string DisplayName { get; set; }

        public string FileName { get; }

        public OlAttachmentType Type => OlAttachmentType.olByValue;

        public int Size => Content.Length;

        public void Delete()
        {
            _owner.Delete(this);
        }

        public void SaveAsFile(string Path)
        {
            File.WriteAllBytes(Path, Content);
        }
    }

    /// <summary>An item's named custom properties (names compare case-insensitively).</summary>
    public class OutlookUserProperties : UserProperties
    {
        private readonly List<OutlookUserProperty> _properties = new List<OutlookUserProperty>();

        /// <summary>The property with that name (or 1-based index); null when there is none by that name.</summary>
        public UserProperty this[object Index] => Index is string name
            ? _properties.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))
            : _properties[Convert.ToInt32(Index) - 1];

        /// <summary>Adds the property; the one already there by that name is returned instead.</summary>
        public UserProperty Add(string Name, OlUserPropertyType Type, object AddToFolderFields, object DisplayFormat)
        {
            var property = this[Name];
            if (property == null)
            {
                var added = new OutlookUserProperty(this, Name);
                _properties.Add(added);
                property = added;
            }
            return property;
        }

        public IEnumerator GetEnumerator()
        {
            return _properties.ToList().GetEnumerator();
        }

        internal void Delete(OutlookUserProperty property)
        {
            _properties.Remove(property);
        }
    }

    public class OutlookUserProperty : UserProperty
    {
        private readonly OutlookUserProperties _owner;

        internal OutlookUserProperty(OutlookUserProperties owner, string name)
        {
            _owner = owner;
            Name = name;
        }

        internal string Name { get; }

        public dynamic Value { get; set; }

        public void Delete()
        {
            _owner.Delete(this);
        }
    }

    /// <summary>
    /// Properties by schema name (names compare case-insensitively). Reading one that was never set (or was deleted)
    /// fails as the mail client does; the array forms return one entry per name: the value (get), or null for
    /// success and an exception for a failure (set, delete).
    /// </summary>
    public class OutlookPropertyAccessor : PropertyAccessor
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public dynamic GetProperty(string SchemaName)
        {
            if (!_properties.TryGetValue(SchemaName, out var value))
            {
                throw new COMException("The property \"" + SchemaName + "\" is unknown or cannot be found.");
            }
            return value;
        }

        public void SetProperty(string SchemaName, object Value)
        {
            _properties[SchemaName] = Value;
        }

        public dynamic GetProperties(object SchemaNames)
        {
            return Names(SchemaNames).Select(n => _properties.TryGetValue(n, out var value) ? value : null).ToArray();
        }

        public dynamic SetProperties(object SchemaNames, object Values)
        {
            var names = Names(SchemaNames);
            var values = ((IEnumerable)Values).Cast<object>().ToArray();
            var results = new object[names.Length];
            for (var i = 0; i < names.Length; i++)
            {
                if (i < values.Length)
                {
                    _properties[names[i]] = values[i];
                }
                else
                {
                    results[i] = new COMException("No value for " + names[i]);
                }
            }
            return results;
        }

        public void DeleteProperty(string SchemaName)
        {
            if (!_properties.Remove(SchemaName))
            {
                throw new COMException("The property \"" + SchemaName + "\" is unknown or cannot be found.");
            }
        }

        public dynamic DeleteProperties(ref object SchemaNames)
        {
            return Names(SchemaNames).Select(n => _properties.Remove(n) ? null : new COMException("The property \"" + n + "\" is unknown or cannot be found.")).ToArray<object>();
        }

        public DateTime LocalTimeToUTC(DateTime Value)
        {
            return Value.ToUniversalTime();
        }

        public DateTime UTCToLocalTime(DateTime Value)
        {
            return DateTime.SpecifyKind(Value, DateTimeKind.Utc).ToLocalTime();
        }

        private static string[] Names(object schemaNames)
        {
            return ((IEnumerable)schemaNames).Cast<object>().Select(n => n.ToString()).ToArray();
        }
    }
}
