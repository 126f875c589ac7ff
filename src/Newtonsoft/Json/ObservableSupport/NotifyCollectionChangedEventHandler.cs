namespace Newtonsoft.Json.ObservableSupport {
    /// <summary>
    /// Represents the method that handles the <see cref="INotifyCollectionChanged.CollectionChanged"/> event.
    /// </summary>
    public delegate void NotifyCollectionChangedEventHandler (object sender, NotifyCollectionChangedEventArgs e);
}
