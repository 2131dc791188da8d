/// <summary>
/// What a receiving clock does on one tick: the hands that move one position, and whether they move
/// anti-clockwise.
/// </summary>
[System.Serializable]
public class TickMessage {

	public bool BigTick;

	public bool MediumTick;

	public bool SmallTick;

	public bool ReverseTick;
}
