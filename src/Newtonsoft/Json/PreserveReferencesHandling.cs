using System;

namespace Newtonsoft.Json {
    /// <summary>
    /// Specifies how to maintain reference equality when writing JSON objects.
    /// </summary>
    [Flags]
    public enum PreserveReferencesHandling {
        /// <summary>
        /// Do not preserve references when serializing a JSON object.
        /// </summary>
        None = 0,
        /// <summary>
        /// Preserve references when serializing into a JSON object structure.
        /// </summary>
        Objects = 1,
        /// <summary>
        /// Preserve references when serializing into a JSON array structure.
        /// </summary>
        Arrays = 2,
        /// <summary>
        /// Preserve references when serializing.
        /// </summary>
        All = Arrays | Objects
    }
}
