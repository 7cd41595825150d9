/*
 * Internal enumeration of five states, visible only inside this assembly.
 */
namespace LitJson
{
	internal enum Condition {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }
}
