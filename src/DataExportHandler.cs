/// <summary>
/// Callback signature taking one string key and returning nothing.
/// </summary>
public delegate void DataExportHandler(string key);
