namespace Soldemex.Legacy.NativeAccess.Events {
    /// <summary>
    /// Interface for Native event handler.
    /// </summary>
    public interface INativeEventHandler
    {
        /// <summary>
        /// Event occured
        /// </summary>
        /// <param name="o">The object that generated the event.</param>
        /// <param name="events">The SoldemexNativeEventArgs object that contains the event data of the occured event.</param>
        void EventOccuredHandler(object o, SoldemexNativeEventArgs events);
    }

}
