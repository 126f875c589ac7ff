using System.Collections;

namespace Newtonsoft.Json.Utilities {
    /// <summary>
    /// Offers a non-generic IList view while keeping access to the wrapped collection.
    /// </summary>
    internal interface IWrappedCollection : IList {
        /// <summary>
        /// Gets the underlying collection.
        /// </summary>
        /// <value>The underlying collection.</value>
        object UnderlyingCollection {
            get;
        }
    }
}
