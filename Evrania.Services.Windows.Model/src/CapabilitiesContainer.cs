using System.Collections.Generic;
using System.Linq;
using Evrania.Services.Windows.Interfaces.Data;

namespace Evrania.Services.Windows.Model
{
    /// <summary>
    /// The client's capability switches by name. Adding a name that is already present replaces
    /// its switch; a name that is not present reads as disabled.
    /// </summary>
    public class CapabilitiesContainer
    {
        private readonly Dictionary<string, ClientCapability> _capabilities = new Dictionary<string, ClientCapability>();

        public CapabilitiesContainer()
        {
        }

        public CapabilitiesContainer(IEnumerable<ClientCapability> capabilities)
        {
            Assign(capabilities);
        }

        public bool this[string name]
        {
            get
            {
                ClientCapability capability;
                return _capabilities.TryGetValue(name, out capability) && capability.Enabled;
            }
        }

        public void Add(ClientCapability capability)
        {
            _capabilities[capability.Name] = capability;
        }

        /// <summary>
        /// Adds every capability of the sequence; a null sequence adds nothing.
        /// </summary>
        public void Assign(IEnumerable<ClientCapability> capabilities)
        {
            if (capabilities == null)
                return;

            foreach (var capability in capabilities)
                Add(capability);
        }

        public bool IsCapPresent(string name)
        {
            return _capabilities.ContainsKey(name);
        }

        public ClientCapability[] ToArray()
        {
            return _capabilities.Values.ToArray();
        }
    }
}
