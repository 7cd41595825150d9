/*
 * Converter signatures: public generic TJson to TValue, and internal object to object.
 */
namespace LitJson {

    public delegate TValue ImporterFunc<TJson, TValue> (TJson input);
    delegate object ImporterFunc (object input);
}
