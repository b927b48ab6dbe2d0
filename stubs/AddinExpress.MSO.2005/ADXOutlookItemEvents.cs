// Stand-in for Add-in Express (AddinExpress.MSO): the base of an add-in's item-events class (the add-in derives
// its OutlookItemEventsClass from it). It holds the one item it is connected to; the add-in connects it to the
// item of the active window and removes the connection when the window closes.
namespace AddinExpress.MSO
{
    public class ADXOutlookItemEvents
    {
        /// <summary>An events class of the module's add-in, not yet connected.</summary>
        public ADXOutlookItemEvents(ADXAddinModule module)
        {
        }

        /// <summary>The item connected to; null when not connected.</summary>
        public object ItemObj { get; private set; }

        public bool IsConnected => ItemObj != null;

        /// <summary>Connects to the item (replacing any earlier connection).</summary>
        public void ConnectTo(object item, bool eventClassReleasesComObject)
        {
            ItemObj = item;
        }

        public void RemoveConnection()
        {
            ItemObj = null;
        }
    }
}
