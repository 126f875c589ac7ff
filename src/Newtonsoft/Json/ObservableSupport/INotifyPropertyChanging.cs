namespace Newtonsoft.Json.ObservableSupport {
    /// <summary>
    /// Informs clients that a property value is changing.
    /// </summary>
    public interface INotifyPropertyChanging {
        /// <summary>
        /// Event to raise when a property value is changing.
        /// </summary>
        event PropertyChangingEventHandler PropertyChanging;
    }
}
