namespace Newtonsoft.Json.ObservableSupport {
    /// <summary>
    /// The action that caused the event.
    /// </summary>
    public enum NotifyCollectionChangedAction {
        /// <summary>
        /// One or more items were added to the collection.
        /// </summary>
        Add,
        /// <summary>
        /// One or more items were removed from the collection.
        /// </summary>
        Remove,
        /// <summary>
        /// One or more items were replaced in the collection.
        /// </summary>
        Replace,
        /// <summary>
        /// One or more items were moved within the collection.
        /// </summary>
        Move,
        /// <summary>
        /// Contents of the list changed.
        /// </summary>
        Reset,
    }
}
