/// <summary>
/// Five values numbered zero to four in declared order, ending with none.
/// </summary>
public enum AnalogTypes {Left, Right, DPad, LTRT, none}
