/*
 * Tests play the coin toss and formula solver scenes, both alone and as maze challenges, and then
 * the maze itself. The before callback runs after Game resets the statics and before the host
 * loads the scene, so it can set the maze flags, the prize, the parts won and the maze answer. A
 * won prize is added to ApplicationModel.prizesWon, and ReturntoMaze goes back to MazeGame in a
 * challenge and to the main menu otherwise.
 */
using System.Linq;
using Xunit;

public class MazeTests
{
	/// <summary>
	/// These flags make the scene run as a maze room's challenge, with this prize.
	/// </summary>
	static void InMazeChallenge(string prize)
	{
		ApplicationModel.inmazegame = true;
		ApplicationModel.inchallenge = true;
		ApplicationModel.currentprize = prize;
	}

	/// <summary>
	/// The loop clicks heads until the result label shows, which happens when the match is over.
	/// </summary>
	static Game Toss(Game game)
	{
		while (game["result"] == null)
		{
			game.Do("click PlayerHeads");
		}
		return game;
	}

	[Fact]
	public void CoinScene_best_of_N_in_a_maze_challenge_adds_the_prize_only_on_a_win_and_returns_to_the_maze()
	{
		bool won = false, lost = false;
		// Seeds are tried in turn until one game is won and another lost, so both outcomes get
		// checked.
		for (int seed = 1; !(won && lost); seed++)
		{
			var game = Toss(new Game("CoinScene", seed, before: () => InMazeChallenge("7")));
			Assert.Equal("\"Win Prize 7\"", game["outPrize"]);
			string[] score = game["playerDealer"].Trim('"').Split(' ');
			// The third word of matchInfo is the N in best of N. A win needs N/2+1 rounds, so best
			// of 5 needs 3.
			int need = int.Parse(game["matchInfo"].Trim('"').Split(' ')[2]) / 2 + 1;
			bool win = int.Parse(score[0]) == need;
			Assert.Equal(win ? "\"You win\"" : "\"You Lose\"", game["result"]);
			// The prize is added only when the player wins.
			Assert.Equal(win ? "7" : "", ApplicationModel.prizesWon);
			// Inside a challenge there is no way to play again. The only way out is back to the
			// maze.
			Assert.Null(game["headsButton"]);
			Assert.Null(game["playagain"]);
			Assert.Equal("\"Return To Maze\"", game["returnToMazeText"]);
			won |= win;
			lost |= !win;
			game.Do("click ReturntoMaze");
			Assert.Equal("MazeGame", game.Scene);
		}
	}

	[Fact]
	public void CoinScene_outside_the_maze_wins_no_prize_plays_again_and_goes_back_to_the_menu()
	{
		var game = new Game("CoinScene", before: () => ApplicationModel.soundonoff = false);
		// Sound starts off here, and ToggleSound turns it on.
		game.Do("click ToggleSound");
		Assert.True(ApplicationModel.soundonoff);
		Toss(game);
		Assert.Null(game["outPrize"]);
		Assert.Equal("", ApplicationModel.prizesWon);
		Assert.Equal("\"Main Menu\"", game["returnToMazeText"]);
		Assert.Equal("button usable", game["returnToMaze"]);
		game.Do("click playcsagain");
		Assert.Equal("button usable", game["headsButton"]);
		// Playing again starts the score at 0 of the rounds needed.
		Assert.Equal("\"0 of " + (int.Parse(game["matchInfo"].Trim('"').Split(' ')[2]) / 2 + 1) + "\"", game["gameStats"]);
		// The way back is locked while a match is being played.
		Assert.Equal("button locked", game["returnToMaze"]);
		Toss(game).Do("click ReturntoMaze");
		Assert.Equal("MainMenu", game.Scene);
	}

	[Fact]
	public void FormulaSolver_standalone_wins_plays_again_and_bad_input_is_a_wrong_answer()
	{
		var game = new Game("formulaSolveScene");
		Assert.Null(game["returnToMazeButton"]);
		game.Enter(true);
		Assert.Equal("\" You Win\"", game["gameResult"]);
		Assert.Equal("button usable", game["playagain"]);
		// After playing again, pressing a locked digit key types nothing, so the Formula
		// placeholder stays.
		game.Do("click playFSagain", "key Alpha" + "0123456789".First(k => game["Key " + k] == "button locked"));
		Assert.Null(game["gameResult"]);
		Assert.Equal("\"Formula\"", game["Formula"]);
		// A digit followed by an operator is a broken formula. It is judged a wrong answer, and
		// the game goes on.
		string broken = game.Usable("0123456789").Substring(0, 1) + game.Usable("+-X").Substring(0, 1);
		game.Type(broken);
		game.Do("key Equals");
		Assert.Equal("\" No. Keep Trying\"", game["gameResult"]);
		game.Type(broken);
		// Waiting 61 seconds passes the 60-second level time, so the game is lost and the
		// game-over button appears.
		game.Do("wait 61");
		Assert.Equal("\" You Lose \"", game["gameResult"]);
		Assert.Equal("button usable", game["finalGameOver"]);
	}

	[Fact]
	public void FormulaSolver_as_a_room_challenge_adds_its_prize_and_offers_the_way_back()
	{
		var game = new Game("formulaSolveScene", before: () => InMazeChallenge("5"));
		Assert.Equal("\"Win Prize 5\"", game["outPrize"]);
		game.Enter(true);
		Assert.Equal("\"Challenge Won\"", game["gameResult"]);
		Assert.Equal("5", ApplicationModel.prizesWon);
		// A challenge ends with the way back, not the game-over button.
		Assert.Null(game["finalGameOver"]);
		game.Do("click ReturntoMaze");
		Assert.Equal("MazeGame", game.Scene);
	}

	[Fact]
	public void FormulaSolver_as_the_mazes_final_solve_takes_the_parts_and_ends_in_GameWin_or_GameLose()
	{
		foreach (bool win in new[] { true, false })
		{
			var game = new Game("formulaSolveScene", before: () =>
			{
				ApplicationModel.inmazegame = true;
				// The parts won give the keys 1, 2 and +, which can still reach 13, for example
				// with 1+12.
				ApplicationModel.prizesWon = "12+";
				ApplicationModel.mazeAnswer = 13;
			});
			Assert.Equal("\"Maze Answer:  13\"", game["Answer"]);
			Assert.Equal("button locked", game["Key 3"]);
			if (win)
			{
				game.Enter(true);
			}
			// The wait runs out the clock, so the case where nothing is entered also ends.
			game.Do("wait 101");
			Assert.Equal(win ? "\" You Win\"" : "\" You Lose \"", game["gameResult"]);
			game.Do("click loadgameoverscreen");
			Assert.Equal(win ? "GameWin" : "GameLose", game.Scene);
			// The final solve clears the parts won in both cases.
			Assert.Equal("", ApplicationModel.prizesWon);
		}
	}

	[Fact]
	public void MazeGame_builds_a_maze_moves_brings_a_part_back_from_a_challenge_restarts_and_times_out()
	{
		var game = new Game("MazeGame");
		// After ten seconds of waiting the clock still reads 01:30.
		game.Do("wait 10");
		Assert.Matches("\"Rooms [1-9][0-9]*\"", game["UIRooms"]);
		Assert.Equal("\"Time: 01:30\"", game["UITime"]);
		Assert.Equal("button usable", game["takeChallengeBtn"]);
		Assert.Equal("button locked", game["solveButton"]);
		Maze maze = Maze.mz;
		// Each arrow key moves the player and logs the new position.
		Assert.Contains("Player at", game.Logged("key UpArrow", "key RightArrow", "key DownArrow", "key LeftArrow"));
		// A coin toss can lose, so the current room's challenge is taken again until a part is
		// won.
		while (ApplicationModel.prizesWon == "")
		{
			MazeRoom room = maze.rooms[ApplicationModel.currentRoominMaze];
			game.Do("click setupchallenge");
			Assert.Equal(room.settings.challengeSceneName, game.Scene);
			Assert.Equal("\"Win Prize " + room.settings.prize + "\"", game["outPrize"]);
			if (game.Scene == "CoinScene")
			{
				Toss(game);
			}
			else
			{
				game.Enter(true);
			}
			game.Do("click ReturntoMaze");
		}
		string part = ApplicationModel.prizesWon;
		// The same maze comes back after the challenge scene.
		Assert.Same(maze, Maze.mz);
		Assert.Equal("\"Parts Acquired: " + part + "\"", game["UIprizeswon"]);
		game.Do("wait 1");
		Assert.Equal("\"Time: 01:29\"", game["UITime"]);
		Assert.Equal("button usable", game["solveButton"]);
		game.Do("click provideFormula");
		Assert.Equal("formulaSolveScene", game.Scene);
		Assert.Equal("\"Maze Answer:  " + ApplicationModel.mazeAnswer.ToString("0") + "\"", game["Answer"]);
		// The part won makes its key usable. The part "/" is the key named Divide.
		Assert.Equal("button usable", game["Key " + (part == "/" ? "Divide" : part)]);
		// Going back to the maze and pressing Space starts a new maze.
		game.Do("click ReturntoMaze", "key Space");
		Assert.NotSame(maze, Maze.mz);
		// Waiting 200 seconds passes the 90-second clock, which loses the game.
		game.Do("wait 200");
		Assert.Equal("GameLose", game.Scene);
	}
}
