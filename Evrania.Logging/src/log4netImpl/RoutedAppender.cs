/*
 * Forwards each log4net event to Log.ThrowLineLogged, which raises Log.ChunkLogged; the
 * configuration creates it for the Routed log type.
 */
using System;
using log4net.Appender;
using log4net.Core;

namespace Evrania.Logging.log4netImpl
{
    /// <summary>
    /// Just routes all log lines to event. Its internal here
    /// </summary>
    class RoutedAppender : AppenderSkeleton
    {
        
        protected override void Append(LoggingEvent loggingEvent)
        {
            try
            {
                // The message object's ToString is used when there is one, and the rendered
                // message only when it is null; the level is passed as its name.
                Log.ThrowLineLogged(loggingEvent.ThreadName, loggingEvent.LoggerName, loggingEvent.Level.ToString(),
                                    loggingEvent.MessageObject == null ? loggingEvent.RenderedMessage : loggingEvent.MessageObject.ToString(),loggingEvent.ExceptionObject);                
            }
            catch (Exception e)
            {

                // Exceptions from subscribers or from the conversion are written to the console
                // and do not reach log4net.
                Console.WriteLine(e);
            }
        }
    }
}
