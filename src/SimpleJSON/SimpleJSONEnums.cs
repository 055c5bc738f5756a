/*
 * JSON container kinds, array or object, and the compact or indented text output modes.
 */
namespace SimpleJSON
{
    public enum JSONContainerType
    {
        Array,
        Object
    }

    public enum JSONTextMode
    {
        Compact,
        Indent
    }
}
