/*
 * Delegate for handlers receiving schema validation event arguments from a sender.
 */
using Newtonsoft.Json.Serialization;

namespace Newtonsoft.Json.Schema {
    public delegate void ValidationEventHandler(object sender, ValidationEventArgs e);
}
