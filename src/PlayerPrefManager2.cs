using UnityEngine;
using PreviewLabs;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

/// <summary>
/// Each player's results and settings in PreviewLabs PlayerPrefs, keyed per player and, where a
/// level is passed, per game level. Each getter gives a default when nothing is stored.
/// </summary>
public static class PlayerPrefManager2 {

	public static string GetLastLevelPlayed(int playernum)
	{
		return GameHistoryManager.GetGameHistory(playernum, 0, 0);
	}

	public static void setLastLevelPlayed(string lastlevelstring, int playernum)
	{
		GameHistoryManager.setLastLevelPlayed(lastlevelstring, playernum, 0, 0);
	}

	static string LevelKey(string name, int playernum, int level)
	{
		return name + playernum.ToString() + " " + level.ToString();
	}

	static int GetInt(string key, int defaultvalue)
	{
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) : defaultvalue;
	}

	// Points, spent on retries and on customizing the level.
	public static int GetCoinsCollected(int playernum, int level)
	{
		return GetInt(LevelKey("CoinsCollected", playernum, level), 0);
	}

	public static void SetCoinsCollected(int coins, int playernum, int level)
	{
		PlayerPrefs.SetInt(LevelKey("CoinsCollected", playernum, level), coins);
	}

	public static int GetWins(int playernum, int level)
	{
		return GetInt(LevelKey("Wins", playernum, level), 0);
	}

	public static void SetWins(int wins, int playernum, int level)
	{
		PlayerPrefs.SetInt(LevelKey("Wins", playernum, level), wins);
	}

	public static int GetLoss(int playernum, int level)
	{
		return GetInt(LevelKey("Loss", playernum, level), 0);
	}

	public static void SetLoss(int loss, int playernum, int level)
	{
		PlayerPrefs.SetInt(LevelKey("Loss", playernum, level), loss);
	}

	// 9999 means no best time yet.
	public static int GetLowTime(int playernum, int level)
	{
		return GetInt(LevelKey("LowTime", playernum, level), 9999);
	}

	public static void SetLowTime(int besttime, int playernum, int level)
	{
		PlayerPrefs.SetInt(LevelKey("LowTime", playernum, level), besttime);
	}

	public static int GetNumOperators(int playernum, int level)
	{
		return GetInt(LevelKey("NumOperators", playernum, level), 2);
	}

	public static void SetNumOperators(int numops, int playernum, int level)
	{
		PlayerPrefs.SetInt(LevelKey("NumOperators", playernum, level), numops);
	}

	public static int GetNumNums(int playernum, int level)
	{
		return GetInt(LevelKey("NumNums", playernum, level), 4);
	}

	public static void SetNumNums(int numnums, int playernum, int level)
	{
		PlayerPrefs.SetInt(LevelKey("NumNums", playernum, level), numnums);
	}

	/// <summary>
	/// With nothing stored, a level's game time and largest answer are its caps, as CustomizeLevel
	/// sets them: level 2 and 3 have their own, any other level has level 1's.
	/// </summary>
	static int LevelCap(int level, int level1, int level2, int level3)
	{
		return level == 2 ? level2 : level == 3 ? level3 : level1;
	}

	public static float GetGameTime(int playernum, int level)
	{
		string key = LevelKey("GameTime", playernum, level);
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetFloat(key) : LevelCap(level, 60, 90, 120);
	}

	public static void SetGameTime(float gametime, int playernum, int level)
	{
		PlayerPrefs.SetFloat(LevelKey("GameTime", playernum, level), gametime);
	}

	public static int GetMaxAnswer(int playernum, int level)
	{
		return GetInt(LevelKey("MaxAnswer", playernum, level), LevelCap(level, 255, 512, 999));
	}

	public static void SetMaxAnswer(int maxanswer, int playernum, int level)
	{
		PlayerPrefs.SetInt(LevelKey("MaxAnswer", playernum, level), maxanswer);
	}

	public static string GetName(int playernum)
	{
		return PlayerPrefs.GetString("PlayerName " + playernum.ToString());
	}

	public static void SetName(string playername, int playernum)
	{
		PlayerPrefs.SetString("PlayerName " + playernum.ToString(), playername);
	}

	public static string GetEmail(int playernum)
	{
		return PlayerPrefs.GetString("PlayerEmail " + playernum.ToString());
	}

	public static void SetEmail(string email, int playernum)
	{
		PlayerPrefs.SetString("PlayerEmail " + playernum.ToString(), email);
	}

	/// <summary>
	/// The symbol is stored as the code MainMenuManager.tictactoeSymbols gives it; the first code is
	/// the default.
	/// </summary>
	public static string GetPlayerSymbol(int playernum, int level)
	{
		string key = LevelKey("PlayerSymbol", playernum, level);
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : "274D2716";
	}

	public static void SetPlayerSymbol(string symbol, int playernum, int level)
	{
		PlayerPrefs.SetString(LevelKey("PlayerSymbol", playernum, level), symbol);
	}

	public static void SavePlayerState(int wins, int loss, int besttime, int coins, int playernum, int level)
	{
		SetWins(wins, playernum, level);
		SetLoss(loss, playernum, level);
		SetLowTime(besttime, playernum, level);
		SetCoinsCollected(coins, playernum, level);
		PlayerPrefs.Flush();
	}

	public static void savePlayerPrefs(int playernum)
	{
		PlayerPrefs.Flush();
	}

	/// <summary>
	/// Puts the player's wins, losses and best time back to their defaults and the points to coins,
	/// on every level, and saves when asked. Name, e-mail, symbol and level settings stay.
	/// </summary>
	public static void ResetPlayerState(int coins, bool save, int playernum)
	{
		for (int level = 1; level <= 3; level++)
		{
			SetWins(0, playernum, level);
			SetLoss(0, playernum, level);
			SetLowTime(9999, playernum, level);
			SetCoinsCollected(coins, playernum, level);
		}
		if (save)
		{
			PlayerPrefs.Flush();
		}
	}
}
