/*
 * Abstract base giving each derived UI element a protected logger under the OElement name.
 */
using Evrania.Logging;

namespace Evrania.Services.Outlook.AddIn.Common
{
    internal abstract class OElement
    {
        protected ILog log = Log.Default.GetLogger<OElement>();

    }
}
