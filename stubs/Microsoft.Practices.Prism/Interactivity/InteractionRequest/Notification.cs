// Stub: stands in for Prism 5's Microsoft.Practices.Prism.Interactivity.InteractionRequest.Notification and
// Confirmation (the payloads of a notify / confirm request to the shell).
namespace Microsoft.Practices.Prism.Interactivity.InteractionRequest
{
    public class Notification
    {
        public string Title { get; set; }

        public object Content { get; set; }
    }

    public class Confirmation : Notification
    {
        public bool Confirmed { get; set; }
    }
}
