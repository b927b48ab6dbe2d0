using System.CodeDom.Compiler;
using ProtoBuf;

namespace evrania.mapi.stubbing
{

    [GeneratedCode("protogen", "?")]
    [ProtoContract(Name="message_body_format")]
    public enum message_body_format
    {

        [ProtoEnum(Name="body_format_plain", Value=1)]
        body_format_plain = 1, 

        [ProtoEnum(Name="body_format_html", Value=2)]
        body_format_html = 2
    }

    [GeneratedCode("protogen", "?")]
    [ProtoContract(Name="stub_viewer_method")]
    public enum stub_viewer_method
    {

        [ProtoEnum(Name="logon", Value=1)]
        logon = 1, 

        [ProtoEnum(Name="get_message_body", Value=2)]
        get_message_body = 2, 

        [ProtoEnum(Name="read_attachment_bytes", Value=3)]
        read_attachment_bytes = 3, 

        [ProtoEnum(Name="fetch_attachment", Value=4)]
        fetch_attachment = 4, 

        [ProtoEnum(Name="get_stubbed_message_details", Value=5)]
        get_stubbed_message_details = 5
    }
}
