/*
 * Protobuf-net contracts for the stub viewer wire messages. The adapter decodes the request types
 * and builds the response and detail types from its model objects. Each member's ProtoMember
 * number is its wire identity, so renaming a property leaves the format unchanged, but changing a
 * number or type breaks existing peers. Members marked IsRequired are always written, even at
 * their default value. Optional members with a DefaultValue are omitted when they equal it. Every
 * class implements IExtensible, so fields it does not know are kept in its extension object
 * instead of being dropped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;

namespace evrania.mapi.stubbing
{
    /// <summary>
    /// Filled by the adapter from a StubAttachmentDetail, one entry per attachment.
    /// </summary>
    [Serializable]
    [ProtoContract(Name = @"stub_attachment_detail")]
    public class stub_attachment_detail : IExtensible
    {
        private string _md5;
        
        [ProtoMember(1, IsRequired = true, Name = @"md5")]
        public string md5
        {
            get { return _md5; }
            set { _md5 = value; }
        }
        
        private string _evrania_id;
        
        [ProtoMember(2, IsRequired = true, Name = @"evrania_id")]
        public string evrania_id
        {
            get { return _evrania_id; }
            set { _evrania_id = value; }
        }
        
        /// <summary>
        /// Optional and defaulting to empty. An empty value is omitted on the wire and comes back
        /// as empty on the reading side.
        /// </summary>
        private string _content_id = "";
        
        [DefaultValue("")]
        [ProtoMember(3, IsRequired = false, Name = @"content_id")]
        public string content_id
        {
            get { return _content_id; }
            set { _content_id = value; }
        }
        
        private string _name;
        
        [ProtoMember(4, IsRequired = true, Name = @"name")]
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        
        private int _attach_size;
        
        /// <summary>
        /// TwosComplement writes the value as a plain varint; a negative number would take ten
        /// bytes.
        /// </summary>
        [ProtoMember(5, IsRequired = true, Name = @"attach_size", DataFormat = DataFormat.TwosComplement)]
        public int attach_size
        {
            get { return _attach_size; }
            set { _attach_size = value; }
        }
        
        /// <summary>
        /// Created lazily by Extensible.GetExtensionObject when createIfMissing is true, and holds
        /// fields this contract does not declare.
        /// </summary>
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    
    [Serializable]
    [ProtoContract(Name = @"stub_message_detail")]
    public class stub_message_detail : IExtensible
    {
        private string _evrania_id;
        
        [ProtoMember(1, IsRequired = true, Name = @"evrania_id")]
        public string evrania_id
        {
            get { return _evrania_id; }
            set { _evrania_id = value; }
        }
        
        /// <summary>
        /// Exposed only through a getter, so deserialization adds to this existing list and the
        /// adapter fills it with AddRange. An empty list writes no entries.
        /// </summary>
        private readonly List<stub_attachment_detail> _attachments = new List<stub_attachment_detail>();
        
        [ProtoMember(2, Name = @"attachments")]
        public List<stub_attachment_detail> attachments { get { return _attachments; } }
        
        /// <summary>
        /// Carries the numeric value of the model's MessageBodyFormat.
        /// </summary>
        private int _body_formats;
        
        [ProtoMember(3, IsRequired = true, Name = @"body_formats", DataFormat = DataFormat.TwosComplement)]
        public int body_formats
        {
            get { return _body_formats; }
            set { _body_formats = value; }
        }
        
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    
    [Serializable]
    [ProtoContract(Name = @"msg_logon_request")]
    public class msg_logon_request : IExtensible
    {
        private string _profile_name;
        
        [ProtoMember(1, IsRequired = true, Name = @"profile_name")]
        public string profile_name
        {
            get { return _profile_name; }
            set { _profile_name = value; }
        }
        
        private int _language_id;
        
        /// <summary>
        /// Read by the adapter as a culture identifier; a value it cannot resolve falls back to the
        /// installed UI culture.
        /// </summary>
        [ProtoMember(2, IsRequired = true, Name = @"language_id", DataFormat = DataFormat.TwosComplement)]
        public int language_id
        {
            get { return _language_id; }
            set { _language_id = value; }
        }
        
        private int _process_id;
        
        /// <summary>
        /// Passed unchanged to the stub session's Logon.
        /// </summary>
        [ProtoMember(3, IsRequired = true, Name = @"process_id", DataFormat = DataFormat.TwosComplement)]
        public int process_id
        {
            get { return _process_id; }
            set { _process_id = value; }
        }
        
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    
    [Serializable]
    [ProtoContract(Name = @"msg_get_stubbed_message_detail_request")]
    public class msg_get_stubbed_message_detail_request : IExtensible
    {
        private string _mailbox;
        
        [ProtoMember(1, IsRequired = true, Name = @"mailbox")]
        public string mailbox
        {
            get { return _mailbox; }
            set { _mailbox = value; }
        }
        
        private string _message_smash;
        
        [ProtoMember(2, IsRequired = true, Name = @"message_smash")]
        public string message_smash
        {
            get { return _message_smash; }
            set { _message_smash = value; }
        }
        
        private int _message_date_low;
        
        /// <summary>
        /// The low and high halves of a FILETIME, each kept as a signed int; the adapter copies
        /// them straight into the FILETIME words.
        /// </summary>
        [ProtoMember(3, IsRequired = true, Name = @"message_date_low", DataFormat = DataFormat.TwosComplement)]
        public int message_date_low
        {
            get { return _message_date_low; }
            set { _message_date_low = value; }
        }
        
        private int _message_date_high;
        
        [ProtoMember(4, IsRequired = true, Name = @"message_date_high", DataFormat = DataFormat.TwosComplement)]
        public int message_date_high
        {
            get { return _message_date_high; }
            set { _message_date_high = value; }
        }
        
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    
    [Serializable]
    [ProtoContract(Name = @"msg_get_stubbed_message_detail_response")]
    public class msg_get_stubbed_message_detail_response : IExtensible
    {
        private stub_message_detail _message_detail;
        
        /// <summary>
        /// Optional; when null nothing is written for it.
        /// </summary>
        [DefaultValue(null)]
        [ProtoMember(1, IsRequired = false, Name = @"message_detail")]
        public stub_message_detail message_detail
        {
            get { return _message_detail; }
            set { _message_detail = value; }
        }
        
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    
    [Serializable]
    [ProtoContract(Name = @"msg_get_message_body_request")]
    public class msg_get_message_body_request : IExtensible
    {
        private string _mailbox;
        
        [ProtoMember(1, IsRequired = true, Name = @"mailbox")]
        public string mailbox
        {
            get { return _mailbox; }
            set { _mailbox = value; }
        }
        
        private string _message_id;
        
        [ProtoMember(2, IsRequired = true, Name = @"message_id")]
        public string message_id
        {
            get { return _message_id; }
            set { _message_id = value; }
        }
        
        private message_body_format _format;
        
        /// <summary>
        /// Written as the enum's numeric value, which the adapter casts to MessageBodyFormat by
        /// number.
        /// </summary>
        [ProtoMember(3, IsRequired = true, Name = @"format", DataFormat = DataFormat.TwosComplement)]
        public message_body_format format
        {
            get { return _format; }
            set { _format = value; }
        }
        
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    
    [Serializable]
    [ProtoContract(Name = @"msg_get_message_body_response")]
    public class msg_get_message_body_response : IExtensible
    {
        /// <summary>
        /// Defaults to empty, so a response without this field reads back as an empty string.
        /// </summary>
        private string _body = "";
        
        [DefaultValue("")]
        [ProtoMember(1, IsRequired = false, Name = @"body")]
        public string body
        {
            get { return _body; }
            set { _body = value; }
        }
        
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    
    /// <summary>
    /// Carries no reply; the adapter leaves ResponseData null for it.
    /// </summary>
    [Serializable]
    [ProtoContract(Name = @"msg_fetch_attachment_request")]
    public class msg_fetch_attachment_request : IExtensible
    {
        private string _mailbox;
        
        [ProtoMember(1, IsRequired = true, Name = @"mailbox")]
        public string mailbox
        {
            get { return _mailbox; }
            set { _mailbox = value; }
        }
        
        private string _attachment_id;
        
        [ProtoMember(2, IsRequired = true, Name = @"attachment_id")]
        public string attachment_id
        {
            get { return _attachment_id; }
            set { _attachment_id = value; }
        }
        
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    
    [Serializable]
    [ProtoContract(Name = @"msg_read_attachment_bytes_request")]
    public class msg_read_attachment_bytes_request : IExtensible
    {
        private string _mailbox;
        
        [ProtoMember(1, IsRequired = true, Name = @"mailbox")]
        public string mailbox
        {
            get { return _mailbox; }
            set { _mailbox = value; }
        }
        
        private string _attachment_id;
        
        [ProtoMember(2, IsRequired = true, Name = @"attachment_id")]
        public string attachment_id
        {
            get { return _attachment_id; }
            set { _attachment_id = value; }
        }
        
        private int _pos;
        
        /// <summary>
        /// Starting byte offset; the adapter adds the bytes already read to it for each block.
        /// </summary>
        [ProtoMember(3, IsRequired = true, Name = @"pos", DataFormat = DataFormat.TwosComplement)]
        public int pos
        {
            get { return _pos; }
            set { _pos = value; }
        }
        
        private int _count;
        
        /// <summary>
        /// Byte count requested; the adapter rejects negative values and may return fewer bytes
        /// when the source runs short.
        /// </summary>
        [ProtoMember(4, IsRequired = true, Name = @"count", DataFormat = DataFormat.TwosComplement)]
        public int count
        {
            get { return _count; }
            set { _count = value; }
        }
        
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    
    [Serializable]
    [ProtoContract(Name = @"msg_read_attachment_bytes_response")]
    public class msg_read_attachment_bytes_response : IExtensible
    {
        private byte[] _bin;
        
        /// <summary>
        /// Optional and omitted when null; the adapter always sets an array, which may be empty.
        /// </summary>
        [DefaultValue(null)]
        [ProtoMember(1, IsRequired = false, Name = @"bin")]
        public byte[] bin
        {
            get { return _bin; }
            set { _bin = value; }
        }
        
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
