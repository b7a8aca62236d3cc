/*
 * Tests drive the main menu with keys, clicks and "set" lines for sliders, dropdowns and inputs.
 * They cover moving between panels, sound and quitting, and level select. They check what
 * customizing a level costs in points and which controls the points unlock. Player details are
 * saved and shown again, and the stats can be reset. The points start from Game's reset or are
 * written straight into the player's prefs.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void Menu_keys_open_each_panel_End_comes_back_Colon_toggles_sound_and_End_quits()
	{
		var game = new Game("MainMenu");
		// Each number key opens a panel and hides the Quit button. End goes back to the main menu
		// without quitting.
		foreach (var (key, title, panel) in new[] { ("Alpha2", "Level Select", "_LevelsMenu"),
			("Alpha3", "History Select", "_HistoryMenu"), ("Alpha4", "Customize Select", "_CustomizeMenu"), ("Alpha5", "About", "_AboutMenu") })
		{
			game.Do("key " + key);
			Assert.Equal("\"" + title + "\"", game["titleText"]);
			Assert.NotNull(game[panel]);
			Assert.Null(game["QuitButton"]);
			game.Do("key End");
			Assert.Equal("\"Main Menu\"", game["titleText"]);
			Assert.Null(game[panel]);
			Assert.False(Application.quitRequested);
		}
		// Colon turns sound off and mutes the main camera's AudioSource, and a second press turns
		// it back on.
		game.Do("key Colon");
		Assert.False(ApplicationModel.soundonoff);
		Assert.True(((MainMenuManager)game.host.script).mcamera.GetComponent<AudioSource>().mute);
		game.Do("key Colon");
		Assert.True(ApplicationModel.soundonoff);
		// End on the main menu asks the application to quit.
		game.Do("key End");
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void Key_1_plays_the_level_played_last_and_level_select_starts_each_game()
	{
		// Building a Pyramid game records it as the level played last, and key 1 in the menu
		// starts it again.
		new Game("Pyramid");
		var game = new Game("MainMenu");
		game.Do("key Alpha1");
		Assert.Equal("Pyramid", game.Scene);
		foreach (var (key, scene) in new[] { ("Alpha1", "TicTacToe"), ("Alpha2", "Pyramid"), ("Alpha3", "MultiGrid") })
		{
			game = new Game("MainMenu");
			// Starting a game from level select sets the challenge flag and clears the maze flag.
			game.Do("key Alpha2", "key " + key);
			Assert.Equal(scene, game.Scene);
			Assert.True(ApplicationModel.inchallenge);
			Assert.False(ApplicationModel.inmazegame);
		}
	}

	[Fact]
	public void Customized_time_and_max_answer_cost_a_point_each_and_the_level_plays_with_them()
	{
		var game = new Game("MainMenu", points: 4);
		game.Do("key Alpha4", "key Alpha1");
		Assert.Equal("\"Points: 4\"", game["PointsRemaining"]);
		Assert.Equal("slider 60 of 60 usable", game["GameTime"]);
		// The time and the max answer each cost a point, so 4 points become 2.
		game.Do("set GameTime 45", "click setLevelGameTime", "set MaxAnswer 20", "click setLevelMaxAnswer", "click savecustomizeinfo");
		Assert.Equal("\"Main Menu\"", game["titleText"]);
		game.Do("key Alpha4", "key Alpha1");
		Assert.Equal("\"Points: 2\"", game["PointsRemaining"]);
		// With only 2 points left, the time control, which needs 3, and the max answer control,
		// which needs 4, are locked.
		Assert.Equal("slider 45 of 60 locked", game["GameTime"]);
		Assert.Equal("slider 20 of 255 locked", game["MaxAnswer"]);
		game.Do("key End", "key Alpha2", "key Alpha1", "key R");
		Assert.Equal("\"Time: 00:45\"", game["UITime"]);
		// With the max answer set to 20, the target falls between 10 and 19.
		Assert.InRange(game.Target, 10, 19);
	}

	[Fact]
	public void Each_point_unlocks_one_more_customize_control_on_the_level_opened()
	{
		string[] controls = { "SaveCustomInfo", "NumNumbers", "NumOperators", "GameTime", "MaxAnswer" };
		// The number of points needed for each control, in the same order as controls.
		int[] pointsNeeded = { 1, 1, 2, 3, 4 };
		for (int points = 0; points <= 4; points++)
		{
			// The points are written for player 1 at level 3, the level that Alpha3 opens.
			var game = new Game("MainMenu", before: () => PlayerPrefManager2.SetCoinsCollected(points, 1, 3));
			game.Do("key Alpha4", "key Alpha3");
			Assert.Equal("\"Points: " + points + "\"", game["PointsRemaining"]);
			// Only the value and the maximum are compared here. Whether the control is locked is
			// checked in the loop below.
			Assert.Equal("slider 120 of 120", game["GameTime"].Substring(0, 17));
			for (int i = 0; i < controls.Length; i++)
			{
				Assert.EndsWith(points >= pointsNeeded[i] ? "usable" : "locked", game[controls[i]]);
			}
		}
	}

	[Fact]
	public void A_stored_time_above_the_levels_cap_is_cut_to_it()
	{
		var game = new Game("MainMenu", before: () => PlayerPrefManager2.SetGameTime(100, 1, 2));
		game.Do("key Alpha4", "key Alpha2");
		// The stored 100 is above level 2's cap of 90. Opening the panel shows 90 and writes 90
		// back.
		Assert.Equal("slider 90 of 90 locked", game["GameTime"]);
		Assert.Equal(90, PlayerPrefManager2.GetGameTime(1, 2));
	}

	[Fact]
	public void Any_operator_or_number_count_other_than_the_stored_one_is_saved_for_a_point()
	{
		var game = new Game("MainMenu", points: 4);
		// Choosing an option other than the stored one saves it right away and costs a point. The
		// stored count goes from 2 to 1.
		game.Do("key Alpha4", "key Alpha1", "set NumOperators 0", "click setNumops 0");
		Assert.Equal(1, PlayerPrefManager2.GetNumOperators(1, 1));
		game.Do("set NumOperators 1", "click setNumops 1", "click savecustomizeinfo", "key Alpha4", "key Alpha1");
		Assert.Equal("dropdown 1 usable", game["NumOperators"]);
		Assert.Equal("\"Points: 2\"", game["PointsRemaining"]);
		// Three changes with two points left: the count reads back as 4, and no points remain.
		game.Do("key End", "key Alpha4", "key Alpha1", "set NumNumbers 0", "click setNumNumbers 0",
			"set NumNumbers 2", "click setNumNumbers 2", "set NumNumbers 0", "click setNumNumbers 0", "click savecustomizeinfo");
		Assert.Equal(4, PlayerPrefManager2.GetNumNums(1, 1));
		Assert.Equal(0, PlayerPrefManager2.GetCoinsCollected(1, 1));
	}

	[Fact]
	public void A_time_or_max_answer_change_with_no_point_left_is_not_kept()
	{
		var game = new Game("MainMenu", points: 3);
		// The three operator changes use up all 3 points, so the later time and max answer changes
		// are not stored.
		game.Do("key Alpha4", "key Alpha1", "set NumOperators 0", "click setNumops 0", "set NumOperators 1", "click setNumops 1",
			"set NumOperators 2", "click setNumops 2", "set GameTime 45", "click setLevelGameTime", "set MaxAnswer 20",
			"click setLevelMaxAnswer", "click savecustomizeinfo");
		Assert.Equal(60, PlayerPrefManager2.GetGameTime(1, 1));
		Assert.Equal(255, PlayerPrefManager2.GetMaxAnswer(1, 1));
	}

	[Fact]
	public void Player_info_is_entered_saved_and_shown_again_and_reset_clears_the_stats()
	{
		var game = new Game("MainMenu");
		game.Do("key Alpha4", "key Alpha4");
		Assert.Equal("input \"\"", game["playerName"]);
		// Greater saves the typed name, email and symbol, then returns to the main menu.
		game.Do("click nameentered Ann Lee", "click emailentered ann@example.org", "click tictactoeSymbols 2", "key Greater");
		Assert.Equal("\"Main Menu\"", game["titleText"]);
		game.Do("key Alpha4", "key Alpha4");
		Assert.Equal("input \"Ann Lee\"", game["playerName"]);
		Assert.Equal("input \"ann@example.org\"", game["playerEmail"]);
		Assert.Equal("dropdown 2 usable", game["playersymbol"]);
		// Stats are written straight into the prefs so that the reset has something to clear.
		PlayerPrefManager2.SavePlayerState(3, 2, 40, 5, 1, 2);
		// Less resets the stats. A new Pyramid scene shows zero wins and points and the default
		// best time of 9999, and the name is kept.
		game.Do("key Less");
		string pyramid = new Host("Pyramid").Screen();
		Assert.Contains("winstext: \"Wins: 0\"", pyramid);
		Assert.Contains("points: \"Points: 0\"", pyramid);
		Assert.Contains("bestTime: \"Best Time: 9999\"", pyramid);
		Assert.Contains("playername: \"Name: Ann Lee\"", pyramid);
	}
}
