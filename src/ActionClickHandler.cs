/// <summary>
/// Parameterless callback signature that takes no arguments and returns nothing.
/// </summary>
public delegate void ActionClickHandler();
