/// <summary>
/// Callback signature with one optional string argument, so callers may omit it.
/// </summary>
public delegate void ActionClickHandlerWithCaption(string data = "");
