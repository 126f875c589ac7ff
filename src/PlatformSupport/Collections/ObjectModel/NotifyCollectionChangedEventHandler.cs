using global::PlatformSupport.Collections.Specialized;

namespace PlatformSupport.Collections.ObjectModel {
    /// <summary>
    /// Represents the method that handles the <see cref="INotifyCollectionChanged.CollectionChanged"/> event.
    /// </summary>
    public delegate void NotifyCollectionChangedEventHandler (object sender, NotifyCollectionChangedEventArgs e);
}
