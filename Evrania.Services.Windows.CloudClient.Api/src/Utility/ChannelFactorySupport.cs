namespace Evrania.Services.Windows.CloudClient.Api.Utility
{
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using System.ServiceModel.Description;

    public static class ChannelFactorySupport
    {
        /// <summary>
        /// Lets the data contract serializer of every operation of the factory read or write up to
        /// maxItemsInObjectGraph objects in one message.
        /// </summary>
        public static void SetSerializerQuota(ChannelFactory factory, int maxItemsInObjectGraph)
        {
            foreach (var operation in factory.Endpoint.Contract.Operations)
            {
                var behavior = operation.Behaviors.Find<DataContractSerializerOperationBehavior>();
                if (behavior != null)
                {
                    behavior.MaxItemsInObjectGraph = maxItemsInObjectGraph;
                }
            }
        }
    }
}
