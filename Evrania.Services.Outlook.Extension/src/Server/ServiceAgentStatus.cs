/*
 * Value pair of a connection flag and its status text.
 */
namespace Evrania.Services.Outlook.Extension.Server
{
    public struct ServiceAgentStatus
    {
        public bool Connected { get; set; }

        public string StatusText { get; set; }
    };
}
