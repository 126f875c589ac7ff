/*
 * Marks whether an example object is the base class or subclass.
 */
using Newtonsoft.Json;

namespace DustinHorne.Json.Examples {
    public enum JNObjectType {
        BaseClass,
        SubClass
    };
}
