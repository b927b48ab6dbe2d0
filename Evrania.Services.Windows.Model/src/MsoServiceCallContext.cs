/*
 * Makes an instance visible to code on the same thread: the constructor stores it in a named
 * thread data slot that Current reads, and Dispose clears that slot.
 */
using System;
using System.Threading;

namespace Evrania.Services.Windows.Model
{
    class MsoServiceCallContext : IDisposable
    {
        private const string TokenName = "MsoServiceCallContext";

        public MsoServiceCallContext()
        {
            Current = this;
        }

        public static MsoServiceCallContext Current
        {
            get
            {
                var origDataSlot = Thread.GetNamedDataSlot(TokenName);
                return Thread.GetData(origDataSlot) as MsoServiceCallContext;
            }
            private set
            {
                var origDataSlot = Thread.GetNamedDataSlot(TokenName);
                Thread.SetData(origDataSlot, value);
            }
        }

        public void Dispose()
        {
            // No outer instance is restored, so with nested contexts none is current once the
            // inner one is disposed.
            Current = null;
        }
    }
}
