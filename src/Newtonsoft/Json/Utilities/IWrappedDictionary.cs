using System.Collections;

namespace Newtonsoft.Json.Utilities {
    /// <summary>
    /// Offers a non-generic IDictionary view while keeping access to the wrapped dictionary.
    /// </summary>
    internal interface IWrappedDictionary : IDictionary {
        /// <summary>
        /// Gets the underlying dictionary.
        /// </summary>
        /// <value>The underlying dictionary.</value>
        object UnderlyingDictionary {
            get;
        }
    }
}
