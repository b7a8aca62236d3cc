/*
 * The test checks GameHistoryManager's stored values by player, level and game, both their
 * defaults and what was set.
 */
using System;
using Xunit;

public class HistoryTests
{
	[Fact]
	public void GameHistory_keeps_each_value_per_player_level_and_game_with_defaults()
	{
		// The last level played defaults to TicTacToe.
		Assert.Equal("TicTacToe", GameHistoryManager.GetGameHistory(7, 1, 1));
		GameHistoryManager.setLastLevelPlayed("MultiGrid", 7, 1, 1);
		// It is kept per player only: when set with level 1 and game 1, it reads back with level 2
		// and game 3.
		Assert.Equal("MultiGrid", GameHistoryManager.GetGameHistory(7, 2, 3));
		Assert.Equal("TicTacToe", GameHistoryManager.GetGameHistory(8, 1, 1));

		Assert.Equal("No Result", GameHistoryManager.GetGameHistoryResult(7, 1, 1));
		GameHistoryManager.setGameHistoryResult("win", 7, 1, 1);
		Assert.Equal("win", GameHistoryManager.GetGameHistoryResult(7, 1, 1));
		Assert.Equal("No Result", GameHistoryManager.GetGameHistoryResult(7, 1, 2));

		// The elapsed time defaults to 9999.
		Assert.Equal(9999, GameHistoryManager.GetGameHistoryElapsedTime(7, 2, 1));
		GameHistoryManager.setGameHistoryElapsedTime(42, 7, 2, 1);
		Assert.Equal(42, GameHistoryManager.GetGameHistoryElapsedTime(7, 2, 1));
		Assert.Equal(9999, GameHistoryManager.GetGameHistoryElapsedTime(8, 2, 1));

		// The counter is kept per player and level, and each call adds one.
		Assert.Equal(0, GameHistoryManager.GetGamecounter(7, 3));
		GameHistoryManager.setGameCounter(7, 3);
		GameHistoryManager.setGameCounter(7, 3);
		Assert.Equal(2, GameHistoryManager.GetGamecounter(7, 3));
		Assert.Equal(0, GameHistoryManager.GetGamecounter(7, 1));

		// Player 1 at level 11 and player 11 at level 1 keep their own records.
		GameHistoryManager.setGameHistoryResult("loss", 11, 1, 1);
		// Player and level are kept apart, so the two records do not clash.
		Assert.Equal("No Result", GameHistoryManager.GetGameHistoryResult(1, 11, 1));
		GameHistoryManager.setGameCounter(11, 1);
		Assert.Equal(0, GameHistoryManager.GetGamecounter(1, 11));

		DateTime before = DateTime.Now.AddSeconds(-1);
		GameHistoryManager.setGameHistoryTimecompleted(7, 1, 1);
		DateTime stored = DateTime.Parse(GameHistoryManager.GetGameHistoryTimecompleted(7, 1, 1));
		Assert.InRange(stored, before, DateTime.Now);
		// A completion time that was never set still reads as the current time.
		Assert.InRange(DateTime.Parse(GameHistoryManager.GetGameHistoryTimecompleted(8, 1, 1)), before, DateTime.Now.AddSeconds(1));
	}
}
