namespace Evrania.Services.Outlook.Extension
{
    /// <summary>
    /// Defines action event manager constructor arguments.
    /// </summary>
    public interface IActionEventManagerArgs
    {
        /// <summary>
        /// Gets ScheduleForExecution value.
        /// </summary>
        /// <returns>
        /// True if event should be scheduled for execution, otherwise false.
        /// </returns>
        bool ScheduleForExecution { get; }

        /// <summary>
        /// Gets EventId value equal to logon event id.
        /// </summary>
        /// <returns>
        /// Event id, otherwise 0.
        /// </returns>
        int EventId { get; }
    }
}
