/*
 * Stores and reads each player's game history through PlayerPrefs, which the alias below points at
 * the PreviewLabs class. Keys are built by joining a fixed prefix with the player number, level
 * and game. Each getter checks HasKey and returns a default when nothing is stored: "No Result",
 * 9999 seconds, a counter of 0, or the current time. The last-level entry is keyed by player only,
 * and the game counter by player and level.
 */
using UnityEngine;
using PreviewLabs;
using PlayerPrefs = PreviewLabs.PlayerPrefs;
public static class GameHistoryManager {

	public static string  GetGameHistory (int playernum, int level, int game)
	{
		// Only the player number goes into this key, so the level and game arguments are ignored
		// and each player keeps a single last-level value.
		string playernumstring = "LastLevelPlayed " + playernum.ToString();
		if ( PlayerPrefs.HasKey(playernumstring) )
		{	
			return PlayerPrefs.GetString(playernumstring);
		}
		else
		{
			// On first lookup "TicTacToe" is written as well as returned, so later calls take the
			// HasKey branch.
			setLastLevelPlayed("TicTacToe",playernum, level, game);
			return "TicTacToe";
		}
	}

	public static void setLastLevelPlayed(string lastlevelstring, int playernum, int level, int game)
	{
		string playernumstring = "LastLevelPlayed " + playernum.ToString();
		PlayerPrefs.SetString(playernumstring, lastlevelstring);
	}

	// Player time played completed
	public static void setGameHistoryTimecompleted(int playernum, int level, int game)
	{
		
		// The spaces keep keys apart: player 1, level 2, game 3 gives "GameTimecompleted1 2 3",
		// while player 1, level 23 gives "...1 23 ...".
		string playernumstring = "GameTimecompleted" + playernum.ToString() + " " + level.ToString() + " " + game.ToString();
		System.DateTime completeTime;  
        completeTime = System.DateTime.Now;
		// ToBinary packs the DateTime and its Kind into a long, which is stored as decimal text.
		PlayerPrefs.SetString(playernumstring, completeTime.ToBinary().ToString());
		
	}

	public static string GetGameHistoryTimecompleted(int playernum, int level, int game)
	{
		
		string playernumstring = "GameTimecompleted" + playernum.ToString() + " " + level.ToString() + " " + game.ToString();
		System.DateTime completeTime;
        // Falls back to the current time, so a missing entry still yields a valid date string.
        completeTime = System.DateTime.Now;
		if ( PlayerPrefs.HasKey(playernumstring) )
		{
			// Convert.ToInt64 throws if the stored text is not a whole number.
			long rl = System.Convert.ToInt64(PlayerPrefs.GetString(playernumstring));
			completeTime = System.DateTime.FromBinary(rl);
		}
		
		return completeTime.ToString();
	}

	// The possible game play results win, loss, quit
	public static void setGameHistoryResult(string result,int playernum, int level, int game)
	{
		string gameresultstring = "GameHistoryResult" + playernum.ToString() + " " + level.ToString() + " " + game.ToString();
		PlayerPrefs.SetString(gameresultstring , result);
	}

	public static string GetGameHistoryResult(int playernum, int level, int game)
	{
		string gameresultstring = "GameHistoryResult" + playernum.ToString() + " " + level.ToString() + " " + game.ToString();
		string result = "No Result";
		if ( PlayerPrefs.HasKey(gameresultstring) )
		{
			result = PlayerPrefs.GetString(gameresultstring);
				}
		return result;
	}

	// elapsed time in seconds
	public static void setGameHistoryElapsedTime(int elapsedTime, int playernum, int level, int game)
	{
		string gameresultstring = "GameHistoryElapsedTime" + playernum.ToString() + " " + level.ToString() + " " + game.ToString();
		PlayerPrefs.SetInt(gameresultstring , elapsedTime);
	}

	public static int GetGameHistoryElapsedTime(int playernum, int level, int game)
	{
		string gameresultstring = "GameHistoryElapsedTime" + playernum.ToString() + " " + level.ToString() + " " + game.ToString();
		// 9999 marks "no time recorded", so callers can tell it apart from a real time.
		int elapsedTime = 9999;
		if ( PlayerPrefs.HasKey(gameresultstring) )
		{
			elapsedTime = PlayerPrefs.GetInt(gameresultstring);
		}
		return elapsedTime;
	}

	public static void setGameCounter(int playernum, int level)
	{
		string counterstring = "GameHistoryCounter" + playernum.ToString() + " " + level.ToString();
		// Read, add, write: the first call for a player and level stores 1, because GetGamecounter
		// returns 0 when the key is absent.
		int counter = GetGamecounter(playernum,level);
		counter++;
		PlayerPrefs.SetInt(counterstring, counter);
	}
	public static int GetGamecounter(int playernum, int level)
	{
		int counter = 0;
		string counterstring = "GameHistoryCounter" + playernum.ToString() + " " + level.ToString();
		if ( PlayerPrefs.HasKey(counterstring) )
		{
			counter = PlayerPrefs.GetInt(counterstring);
		}
		return counter;
	}

}
