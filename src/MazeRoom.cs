/// <summary>
/// A room of the maze: the cells behind one door. Its challenge wins its prize.
/// </summary>
public class MazeRoom
{
	public MazeRoomSettings settings = new MazeRoomSettings();
}

[System.Serializable]
public class MazeRoomSettings
{
	// The formula part that a won challenge adds to ApplicationModel.prizesWon.
	public string prize;
	// The scene that GameManager.takeChallenge loads.
	public string challengeSceneName;
}
