/*
 * Generic delegates: a parameterless factory and a target method call with arguments.
 */
namespace Newtonsoft.Json.Utilities {
    internal delegate T Creator<T>();
    internal delegate TResult MethodCall<T, TResult>(T target, params object[] args);
}
