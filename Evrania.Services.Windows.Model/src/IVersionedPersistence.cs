/*
 * Reads and writes a version number per client session, alongside a fixed required minimum
 * version.
 */
namespace Evrania.Services.Windows.Model
{
    public interface IVersionedPersistence
    {
        /// <summary>
        /// Required minimum version
        /// </summary>
        int RequiredMinVersion { get; }

        int GetCurrentVersion(ClientSessionId sessionId);

        void SetCurrentVersion(ClientSessionId sessionId, int version);



    }
}
