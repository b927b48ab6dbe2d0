// Stand-in for Add-in Express (AddinExpress.MSO): the base of an add-in's item-events class (the add-in derives
// its OutlookItemEventsClass from it). It holds the one item it is connected to; the add-in connects it to the
// item of the active window and removes the connection when the window closes. While connected, the item's
// Reply, ReplyAll and Forward events reach the Process* methods, whose handler may cancel them.
using Microsoft.Office.Interop.Outlook;

namespace AddinExpress.MSO
{
    public class ADXOutlookItemEvents
    {
        private ItemEvents_10_Event _events;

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
            RemoveConnection();
            ItemObj = item;
            _events = item as ItemEvents_10_Event;
            if (_events != null)
            {
                _events.Reply += OnReply;
                _events.ReplyAll += OnReplyAll;
                _events.Forward += OnForward;
            }
        }

        public void RemoveConnection()
        {
            if (_events != null)
            {
                _events.Reply -= OnReply;
                _events.ReplyAll -= OnReplyAll;
                _events.Forward -= OnForward;
                _events = null;
            }
            ItemObj = null;
        }

        /// <summary>The connected item is being replied to; setting e.Cancel stops the reply.</summary>
        public virtual void ProcessReply(object response, ADXCancelEventArgs e)
        {
        }

        /// <summary>The connected item is being replied to all; setting e.Cancel stops the reply.</summary>
        public virtual void ProcessReplyAll(object response, ADXCancelEventArgs e)
        {
        }

        /// <summary>The connected item is being forwarded; setting e.Cancel stops the forward.</summary>
        public virtual void ProcessForward(object forward, ADXCancelEventArgs e)
        {
        }

        private void OnReply(object response, ref bool cancel)
        {
            var e = new ADXCancelEventArgs { Cancel = cancel };
            ProcessReply(response, e);
            cancel = e.Cancel;
        }

        private void OnReplyAll(object response, ref bool cancel)
        {
            var e = new ADXCancelEventArgs { Cancel = cancel };
            ProcessReplyAll(response, e);
            cancel = e.Cancel;
        }

        private void OnForward(object forward, ref bool cancel)
        {
            var e = new ADXCancelEventArgs { Cancel = cancel };
            ProcessForward(forward, e);
            cancel = e.Cancel;
        }
    }
}
