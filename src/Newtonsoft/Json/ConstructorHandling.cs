namespace Newtonsoft.Json {
    /// <summary>
    /// Specifies the constructor handling to use when serializing and deserializing.
    /// </summary>
    public enum ConstructorHandling {
        /// <summary>
        /// First attempt to use the public default constructor, then fall back to a single argument constructor, then to the non-public default constructor.
        /// </summary>
        Default,
        /// <summary>
        /// Json.NET will use a non-public default constructor before falling back to a constructor with arguments.
        /// </summary>
        AllowNonPublicDefaultConstructor
    }
}
