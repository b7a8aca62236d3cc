/// <summary>
/// What the scenes hand each other. It lives as long as the game runs, and resetGameVars puts
/// everything but the sound setting and the challenge time back to its starting value.
/// </summary>
public static class ApplicationModel
{
	public static bool soundonoff = true;
	public static bool inroom;
	public static bool inmazegame;
	public static bool inchallenge;
	// The formula parts won in the maze's challenges, one character each, and the part at stake.
	public static string prizesWon;
	public static string currentprize;
	public static Maze keepMazeInstance;
	// 0 means no answer, and no saved time, yet.
	public static float mazeAnswer;
	public static float mazeCurrentTime;
	public static int currentRoominMaze;
	// -1 means no time carried between formula rounds.
	public static float formulaSolveTime;
	// The seconds a formula challenge gives.
	public static float ChallengeFormulaSolverTime = 60f;

	static ApplicationModel()
	{
		resetGameVars();
	}

	public static void resetGameVars()
	{
		inroom = false;
		inmazegame = false;
		inchallenge = false;
		prizesWon = string.Empty;
		currentprize = string.Empty;
		keepMazeInstance = null;
		mazeAnswer = 0;
		mazeCurrentTime = 0;
		currentRoominMaze = 0;
		formulaSolveTime = -1;
	}
}
