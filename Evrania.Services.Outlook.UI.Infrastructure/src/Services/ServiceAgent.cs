/*
 * Wraps the server ServiceAgent's static singleton behind the IServiceAgent MEF export. Both
 * properties read its static members on every access, so this class holds no state of its own.
 */
using System.ComponentModel.Composition;
using Evrania.Services.Outlook.Extension.Server;

namespace Evrania.Services.Outlook.UI.Infrastructure.Services
{
    /// <summary>
    /// The Shared policy gives one wrapper per container, though every wrapper reaches the same
    /// static instance.
    /// </summary>
    [Export(typeof(IServiceAgent))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ServiceAgent : IServiceAgent
    {
        [ImportingConstructor]
        public ServiceAgent()
        {
        }

        public Evrania.Services.Outlook.Extension.Server.ServiceAgent Instance
        {
            get { return Evrania.Services.Outlook.Extension.Server.ServiceAgent.Instance; }
        }

        public bool IsInstanceInitialised
        {
            get { return Evrania.Services.Outlook.Extension.Server.ServiceAgent.InstanceInitialised; }
        }
    }
}
