using System.IO;

namespace Evrania.Mse.External.Model
{
    /// <summary>
    /// One policy of an item's policy property: its type and the data it carries.
    /// </summary>
    public abstract class AbstractPolicy
    {
        protected AbstractPolicy(PolicyType policyType)
        {
            PolicyType = policyType;
        }

        public PolicyType PolicyType { get; private set; }

        /// <summary>
        /// Writes the policy's own data (its type is written by <see cref="PolicyProperty"/>).
        /// </summary>
        internal abstract void WriteData(BinaryWriter writer);
    }

    /// <summary>
    /// The user asked for the item to be stubbed. It carries no data.
    /// </summary>
    public class UserInitiatedStubbingPolicy : AbstractPolicy
    {
        public UserInitiatedStubbingPolicy()
            : base(PolicyType.UserInitiatedStubbing)
        {
        }

        internal override void WriteData(BinaryWriter writer)
        {
        }
    }

    /// <summary>
    /// The item was exported on the given date (UTC).
    /// </summary>
    public class MessageExportPolicy : AbstractPolicy
    {
        public MessageExportPolicy(System.DateTime exportDate)
            : base(PolicyType.MessageExport)
        {
            ExportDate = exportDate;
        }

        public System.DateTime ExportDate { get; private set; }

        internal override void WriteData(BinaryWriter writer)
        {
            writer.Write(ExportDate.ToUniversalTime().ToFileTimeUtc());
        }
    }
}
