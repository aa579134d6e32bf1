/// <summary>
/// Plain value record of four integers, copied by value as a struct.
/// </summary>
public struct PositionData {
	public int _type;
	public int _firstIndex;
	public int _lastIndex;
	public int _changePoint;
}
