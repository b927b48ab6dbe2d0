/*
 * Debug appender subclass whose Append override reads the ImmediateFlush setting and does not call
 * the base Append.
 */
using log4net.Appender;
using log4net.Core;

namespace Evrania.Logging.log4netImpl
{
    class MiniTraceAppender : DebugAppender
    {
        protected override void Append(LoggingEvent loggingEvent)
        {
            var immediateFlush = ImmediateFlush;
        }
    }
}
