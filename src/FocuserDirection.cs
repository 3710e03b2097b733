/// <summary>
/// Two directions a focuser can move: inward or outward.
/// </summary>
public enum FocuserDirection
{
    Inward,
    Outward
}
