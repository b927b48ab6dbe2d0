/*
 * Rolling file appender that raises Log.LogRolledOver with the old and new paths whenever the
 * active file changes before an append.
 */
using log4net.Appender;

namespace Evrania.Logging.log4netImpl
{
    /// <summary>
    /// Extending rolling file appender
    /// </summary>
    class ExtendedRollingFileAppender : RollingFileAppender
    {
        private string _previousFileName;
        
        protected override void AdjustFileBeforeAppend()
        {
            base.AdjustFileBeforeAppend();
            if (_previousFileName != File)
            {
                // The first append only records the current file, because there is no previous
                // name to report.
                if (_previousFileName != null)
                {
                    Log.ThrowLogRolledOver(_previousFileName, File);
                }
                _previousFileName = File;
            }
        }
    }
}
