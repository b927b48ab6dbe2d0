using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Evrania.Mse.External.Model
{
    /// <summary>
    /// The policies stored in an item's policy property, at most one of each type. Stored form: for each policy,
    /// its type (Int32), the length of its data (Int32) and the data (little-endian).
    /// </summary>
    public class PolicyProperty
    {
        private readonly List<AbstractPolicy> _policies = new List<AbstractPolicy>();

        /// <summary>
        /// Reads the stored form; policies of an unknown type are skipped.
        /// </summary>
        public static PolicyProperty FromByteArray(byte[] data)
        {
            var property = new PolicyProperty();
            using (var reader = new BinaryReader(new MemoryStream(data ?? new byte[0])))
            {
                while (reader.BaseStream.Position < reader.BaseStream.Length)
                {
                    var type = (PolicyType)reader.ReadInt32();
                    var policyData = reader.ReadBytes(reader.ReadInt32());
                    switch (type)
                    {
                        case PolicyType.UserInitiatedStubbing:
                            property.Add(new UserInitiatedStubbingPolicy());
                            break;
                        case PolicyType.MessageExport:
                            property.Add(new MessageExportPolicy(DateTime.FromFileTimeUtc(BitConverter.ToInt64(policyData, 0))));
                            break;
                    }
                }
            }
            return property;
        }

        /// <summary>
        /// The stored form; null when no policy is left.
        /// </summary>
        public byte[] ToByteArray()
        {
            if (_policies.Count == 0)
            {
                return null;
            }

            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                foreach (var policy in _policies)
                {
                    using (var data = new MemoryStream())
                    using (var dataWriter = new BinaryWriter(data))
                    {
                        policy.WriteData(dataWriter);
                        dataWriter.Flush();
                        writer.Write((int)policy.PolicyType);
                        writer.Write((int)data.Length);
                        writer.Write(data.ToArray());
                    }
                }
                writer.Flush();
                return stream.ToArray();
            }
        }

        public bool HasPolicy(PolicyType policyType)
        {
            return GetPolicy(policyType) != null;
        }

        /// <summary>
        /// The policy of that type; null when there is none.
        /// </summary>
        public AbstractPolicy GetPolicy(PolicyType policyType)
        {
            return _policies.FirstOrDefault(p => p.PolicyType == policyType);
        }

        /// <summary>
        /// Adds the policy, replacing one of the same type.
        /// </summary>
        public void Add(AbstractPolicy policy)
        {
            RemovePolicy(policy.PolicyType);
            _policies.Add(policy);
        }

        public void RemovePolicy(PolicyType policyType)
        {
            _policies.RemoveAll(p => p.PolicyType == policyType);
        }
    }
}
