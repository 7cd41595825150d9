/*
 * Public signature for a parameterless function that returns an IJsonWrapper.
 */
namespace LitJson {

    public delegate IJsonWrapper WrapperFactory();
}
