/// <summary>
/// Five values numbered zero to four in declared order, ending with none.
/// </summary>
public enum AxisTypes {Horizontal, Vertical, DPadH, DPadV, none}
