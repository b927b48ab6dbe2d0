using System;

namespace Evrania.Services.Windows.Model
{
    /// <summary>
    /// Identifies one client session of the service: the Windows user, the mail profile
    /// (workspace), the mailbox (Padea) and the client process. Two ids with the same four values
    /// are equal, so an id works as a dictionary key however often it is created.
    /// </summary>
    public sealed class ClientSessionId : IEquatable<ClientSessionId>
    {
        private ClientSessionId(string osUser, string workspaceId, string padea, int clientProcessId)
        {
            OsUser = osUser;
            WorkspaceId = workspaceId;
            Padea = padea;
            ClientProcessId = clientProcessId;
        }

        public static ClientSessionId Create(string osUser, string workspaceId, string padea, int processId)
        {
            return new ClientSessionId(osUser, workspaceId, padea, processId);
        }

        public string OsUser { get; }

        public string WorkspaceId { get; }

        public string Padea { get; }

        public int ClientProcessId { get; }

        public bool Equals(ClientSessionId other)
        {
            return other != null
                && ClientProcessId == other.ClientProcessId
                && string.Equals(OsUser, other.OsUser)
                && string.Equals(WorkspaceId, other.WorkspaceId)
                && string.Equals(Padea, other.Padea);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ClientSessionId);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hash = ClientProcessId;
                hash = hash * 31 + (OsUser?.GetHashCode() ?? 0);
                hash = hash * 31 + (WorkspaceId?.GetHashCode() ?? 0);
                return hash * 31 + (Padea?.GetHashCode() ?? 0);
            }
        }

        public override string ToString()
        {
            return $"{OsUser}|{WorkspaceId}|{Padea}|{ClientProcessId}";
        }
    }
}
