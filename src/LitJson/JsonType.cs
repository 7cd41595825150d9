/*
 * Nine values with None first, so an unset JsonType holds None.
 */
namespace LitJson
{

    public enum JsonType
    {
        None,

        Object,
        Array,
        String,
        Int,
        Long,
        Single,
        Double,
        Boolean
    }
}
