/*
 * Writer callbacks taking a value and a JsonWriter: public generic and internal object-typed.
 */
namespace LitJson {

    public delegate void ExporterFunc<T> (T obj, JsonWriter writer);
    delegate void ExporterFunc (object obj, JsonWriter writer);
}
