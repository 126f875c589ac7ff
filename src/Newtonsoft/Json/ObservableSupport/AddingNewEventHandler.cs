namespace Newtonsoft.Json.ObservableSupport {
    /// <summary>
    /// Represents the method that will handle the event of an 
    /// <see cref="IBindingList"/>.
    /// </summary>
    public delegate void AddingNewEventHandler (object sender, AddingNewEventArgs e);
}
