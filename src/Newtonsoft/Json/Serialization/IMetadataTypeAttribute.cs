/*
 * Exposes the metadata class type carried by an attribute.
 */
using System;
namespace Newtonsoft.Json.Serialization {
    internal interface IMetadataTypeAttribute {
        Type MetadataClassType {
            get;
        }
    }
}
