/*
 * Reports line and position in JSON text, and whether they exist.
 */
namespace Newtonsoft.Json {
    public interface IJsonLineInfo {

        int LineNumber {
            get;
        }

        int LinePosition {
            get;
        }

        bool HasLineInfo ();
    }
}
