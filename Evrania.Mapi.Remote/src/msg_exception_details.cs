/*
 * Protobuf contract for the body that follows an error-flagged header. Fields 1 and 2, type name
 * and message, are marked required. Field 3, the error code, defaults to 0, and field 4, the
 * detailed message, defaults to empty; both are optional. protobuf-net leaves out optional values
 * that equal their declared defaults.
 */
#pragma warning disable 1591, 0612
#region Designer generated code

using System;
using ProtoBuf;

namespace evrania.mapi.remote {
  [global::System.Serializable]
  [global::System.CodeDom.Compiler.GeneratedCode("protogen", "?")]
  [global::ProtoBuf.ProtoContract(Name=@"msg_exception_details")]
  public class msg_exception_details : global::ProtoBuf.IExtensible {
    public msg_exception_details() {}
    
    private string _type_name;
    [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"type_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string type_name
    {
      get { return _type_name; }
      set { _type_name = value; }
    }

    private string _message;
    [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"message", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string message
    {
      get { return _message; }
      set { _message = value; }
    }

    private int _error_code = default(int);
    /// <summary>
    /// Zero, the default, also stands for "no code", as when an exception supplies no HTTP status
    /// or external code.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"error_code", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int error_code
    {
      get { return _error_code; }
      set { _error_code = value; }
    }

    /// <summary>
    /// Starts empty rather than null, matching its DefaultValue, so an unset detail is omitted when
    /// serialized.
    /// </summary>
    private string _detailed_message = "";
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"detailed_message", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue("")]
    public string detailed_message
    {
      get { return _detailed_message; }
      set { _detailed_message = value; }
    }

    /// <summary>
    /// Storage protobuf-net uses for fields this contract doesn't declare, so they survive a read
    /// and rewrite.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}

#endregion
#pragma warning restore 1591, 0612
