using System.Diagnostics;

namespace Callalor.DDP.Logging.EventSchema
{
    /// <summary>
    /// Event written when a traced method is entered.
    /// </summary>
    public class TraceCallEnterEvent
    {
    }

    /// <summary>
    /// Switch of the call tracing of one event type. The switch is named after the event type
    /// (e.g. "TraceCallEnterEvent") and is read once from the application configuration
    /// (system.diagnostics/switches); it is off by default.
    /// </summary>
    /// <typeparam name="T">The event type.</typeparam>
    public static class TraceCallEventExtended<T>
    {
        private static readonly BooleanSwitch _switch = new BooleanSwitch(typeof(T).Name, "Call tracing of " + typeof(T).Name);

        /// <summary>
        /// Tells whether the tracing of the event type is on. The first call loads the switch.
        /// </summary>
        public static bool IsEnabled()
        {
            return _switch.Enabled;
        }
    }
}
