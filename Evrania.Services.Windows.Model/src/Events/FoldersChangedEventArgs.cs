/*
 * Carries one mail store identifier, set by the constructor and read-only to other classes.
 */
using System;

namespace Evrania.Services.Windows.Model.Events
{
    internal class FoldersChangedEventArgs : EventArgs
    {
        public long  MailStoreId { get; private set; }

        public FoldersChangedEventArgs(long pitsStoreId)
        {
            MailStoreId = pitsStoreId;
        }
    }
}
