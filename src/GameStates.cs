/// <summary>
/// A level's states, in order; Running comes first, so it is also the state before Start.
/// </summary>
public enum GameStates {
	Running,
	Solved,
	EndLevel
}
