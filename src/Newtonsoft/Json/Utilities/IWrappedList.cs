using System.Collections;
using System.Collections.Generic;

namespace Newtonsoft.Json.Utilities {
    /// <summary>
    /// Offers a non-generic IList view while keeping access to the wrapped list.
    /// </summary>
    internal interface IWrappedList : IList {

        /// <summary>
        /// Gets the underlying collection.
        /// </summary>
        /// <value>The underlying collection.</value>
        object UnderlyingList {
            get;
        }
    }
}
