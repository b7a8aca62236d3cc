/*
 * Tests play the three grid games, TicTacToe, Pyramid and MultiGrid, through Game, which sends key
 * presses to the host and reads labelled lines back from its screen. Each pick selects a cell by
 * its letter key and enters a formula that hits or misses the target. A hit marks the cell "O" and
 * a miss marks it "X", and the tests check how lines of marks, full boards and time-outs end the
 * game. They also check the wins, losses and points labels, and the play-again, retry and Home
 * keys. Each test builds a new Game, and its constructor resets the shared statics.
 */
using Xunit;

public class GridGameTests
{
	/// <summary>
	/// The default seed of 1 makes the targets repeat from run to run, and the Game is returned
	/// after Pick so that callers read the final screen.
	/// </summary>
	static Game Play(string scene, string cells, bool hit, int points = 0) => new Game(scene, points: points).Pick(cells, hit);

	[Fact]
	public void TicTacToe_three_hits_in_a_row_win_and_the_result_is_saved_then_play_again()
	{
		// Three hits on R, T and Y, the last on cell G3, make a line of O marks. The win adds one
		// to both wins and points.
		var game = Play("TicTacToe", "RTY", true);
		Assert.Equal("\"O\"", game["G3 mark"]);
		Assert.Equal("\" You Win\"", game["gameResult"]);
		Assert.Equal("\"Wins: 1\"", game["winstext"]);
		Assert.Equal("\"Points: 1\"", game["points"]);
		Assert.Equal("\"Best Time: 60\"", game["bestTime"]);
		Assert.Equal("button usable", game["playagain"]);
		// Space plays again: G3 loses its mark, shows its key again and can be chosen, and the
		// result label goes away.
		game.Do("key Space");
		Assert.Null(game["G3 mark"]);
		Assert.Equal("\"y\"", game["G3 key"]);
		Assert.Equal("button usable", game["G3"]);
		Assert.Null(game["gameResult"]);
	}

	[Fact]
	public void TicTacToe_lines_down_and_across_diagonals_and_time_out_decide_the_game()
	{
		// Three misses on R, F and V, ending on G7, make a line of X marks, so the game is lost.
		var game = Play("TicTacToe", "RFV", false);
		Assert.Equal("\"X\"", game["G7 mark"]);
		Assert.Equal("\" You Lose\"", game["gameResult"]);
		Assert.Equal("\"Lost: 1\"", game["losstext"]);
		game = Play("TicTacToe", "RGN", true);
		Assert.Equal("\" You Win\"", game["gameResult"]);
		game = Play("TicTacToe", "RTY", false);
		Assert.Equal("\" You Lose\"", game["gameResult"]);
		// Two hits alone decide nothing. Waiting 61 seconds passes the 60-second level-1 time that
		// Game stores, so time running out is a loss.
		game = Play("TicTacToe", "RT", true);
		Assert.Null(game["gameResult"]);
		game.Do("wait 61");
		Assert.Equal("\" You Lose\"", game["gameResult"]);
		// The count is 1 and not 2, because each new Game resets the player's stats.
		Assert.Equal("\"Lost: 1\"", game["losstext"]);
		game.Do("key Home");
		Assert.Equal("MainMenu", game.Scene);
	}

	[Fact]
	public void TicTacToe_a_judged_cell_stays_judged_and_a_full_board_without_a_line_is_a_draw()
	{
		var game = new Game("TicTacToe");
		// Equals with no cell chosen judges nothing.
		game.Do("key Equals");
		Assert.Null(game["G1 mark"]);
		game.Do("key Y");
		// The operator and the digit from 2 to 9 are added after a formula that hits, which
		// changes its value, so G3 is marked as a miss.
		game.Enter(true, game.Usable("+-X").Substring(0, 1) + game.Usable("23456789").Substring(0, 1));
		Assert.Equal("\"X\"", game["G3 mark"]);
		// A cell already marked keeps its mark when more is typed and judged.
		game.Do("key Backspace", "key Equals");
		Assert.Equal("\"X\"", game["G3 mark"]);
		// Four misses and four hits fill the board with no line, which is a draw and counts as no
		// loss.
		game.Pick("RFBN", false).Pick("TGHV", true);
		Assert.Equal("\" Draw\"", game["gameResult"]);
		Assert.Equal("\"Lost: 0\"", game["losstext"]);
		Assert.Equal("button usable", game["playagain"]);
	}

	[Fact]
	public void TicTacToe_retry_spends_a_point_for_a_new_target()
	{
		var game = new Game("TicTacToe", points: 1);
		game.Do("key G", "key R");
		string target = game["G5 mark"];
		Assert.Equal("button usable", game["retrybutton"]);
		// LeftShift Period is the retry key. With one point it gives a new target and costs the
		// point.
		game.Do("key LeftShift Period");
		Assert.Equal("\"Points: 0\"", game["points"]);
		Assert.NotEqual(target, game["G5 mark"]);
		Assert.Null(game["G1 mark"]);
		// A second retry with no points left costs nothing, and the same cell can still be hit.
		game.Do("key LeftShift Period");
		Assert.Equal("\"Points: 0\"", game["points"]);
		game.Enter(true);
		Assert.Equal("\"O\"", game["G5 mark"]);
	}

	[Fact]
	public void Pyramid_opens_rows_upwards_and_the_top_cell_wins()
	{
		// Seed 4 fixes the targets. At the start only the bottom row, such as G11, can be chosen.
		var game = new Game("Pyramid", seed: 4);
		game.Do("key Equals");
		Assert.Null(game["gameResult"]);
		Assert.Equal("button usable", game["G11"]);
		Assert.Equal("button locked", game["G10"]);
		game.Pick("VHMLP", true);
		Assert.Equal("\" You Win\"", game["gameResult"]);
		Assert.Equal("\"Wins: 1\"", game["winstext"]);
		Assert.Equal("\"Points: 1\"", game["points"]);
	}

	[Fact]
	public void Pyramid_misses_keep_a_row_open_until_it_is_full_and_a_hit_opens_the_next()
	{
		// Four misses leave their row open, and the row above stays locked.
		var game = Play("Pyramid", "NBGT", false, points: 1);
		Assert.Equal("button usable", game["G15"]);
		Assert.Equal("button locked", game["G10"]);
		Assert.Null(game["gameResult"]);
		// Retrying V costs the one point, and then a miss fills the row with no hit, which loses
		// the game.
		game.Do("key V", "key Greater");
		Assert.Equal("\"Points: 0\"", game["points"]);
		game.Enter(false);
		Assert.Equal("\" You Lose\"", game["gameResult"]);
		game = Play("Pyramid", "NBGT", false).Pick("V", true);
		Assert.Null(game["gameResult"]);
		Assert.Equal("button usable", game["G7"]);
		// One hit opens the row above, such as G7 and G10. The rest of the bottom row, such as
		// G15, locks, and G6 is still locked.
		game = Play("Pyramid", "N", true);
		Assert.Equal("button usable", game["G7"]);
		Assert.Equal("button usable", game["G10"]);
		Assert.Equal("button locked", game["G6"]);
		Assert.Equal("button locked", game["G15"]);
	}

	[Fact]
	public void MultiGrid_wins_a_line_across_the_three_boards_picking_in_another_board_each_time()
	{
		var game = new Game("MultiGrid");
		// After a pick on Q, which is G1, the other cells of its board lock and another board's
		// cells, such as G10, open.
		game.Pick("Q", true);
		Assert.Equal("button locked", game["G2"]);
		Assert.Equal("button usable", game["G10"]);
		// Hits on R and U complete a line that crosses the three boards.
		game.Pick("RU", true);
		Assert.Equal("\" You Win\"", game["gameResult"]);
		Assert.Equal("\"Wins: 1\"", game["winstext"]);
		game.Do("key Space");
		Assert.Equal("\"Q\"", game["G1 key"]);
		Assert.Equal("button usable", game["G2"]);
		Assert.Equal("\" You Win\"", Play("MultiGrid", "XGI", true)["gameResult"]);
	}

	[Fact]
	public void Each_grid_games_retry_key_needs_the_retry_button_and_judges_no_half_typed_formula()
	{
		foreach (var (scene, retry, misses, cell) in new[] { ("TicTacToe", "LeftShift Period", "RT", "Y"),
			("Pyramid", "Greater", "NBGT", "V"), ("MultiGrid", "Greater", "QR", "U") })
		{
			var game = new Game(scene, points: 1);
			// A retry before any cell is chosen costs no point.
			game.Do("key " + retry);
			Assert.Equal("\"Points: 1\"", game["points"]);
			game.Pick(misses, false).Do("key " + cell);
			// A digit followed by an operator is a half-typed formula.
			game.Type(game.Usable("123456789").Substring(0, 1) + game.Usable("+-X").Substring(0, 1));
			// A retry now costs a point but judges nothing: there is no result and the loss count
			// stays 0.
			game.Do("key " + retry);
			Assert.Equal("\"Points: 0\"", game["points"]);
			Assert.Null(game["gameResult"]);
			Assert.Equal("\"Lost: 0\"", game["losstext"]);
		}
	}

	[Fact]
	public void MultiGrid_equals_judges_only_an_open_cell_and_no_cell_left_to_pick_and_no_line_is_a_draw()
	{
		var game = new Game("MultiGrid");
		game.Do("key Equals");
		Assert.Null(game["G1 mark"]);
		// Eighteen misses and one hit leave no cell to pick and no line, so the game is a draw.
		game.Pick("QRAFZVWTSGXBEYDHCN", false).Pick("U", true);
		Assert.Equal("\" Draw\"", game["gameResult"]);
		Assert.Equal("button locked", game["G20"]);
	}

	[Fact]
	public void MultiGrid_lost_on_time_out_plays_the_lose_clip()
	{
		var game = new Game("MultiGrid");
		// A wait of 121 seconds passes MultiGrid's level-3 time of 120. Logged captures what is
		// written to standard error, so the played clip can be checked.
		string log = game.Logged("wait 121");
		Assert.Equal("\" You Lose\"", game["gameResult"]);
		Assert.Contains("Playing loseclip", log);
		Assert.DoesNotContain("Playing winclip", log);
		game.Do("key Home");
		Assert.Equal("MainMenu", game.Scene);
	}

	[Fact]
	public void Each_game_reads_a_formula_by_precedence_and_a_broken_one_as_0()
	{
		foreach (System.Func<string, double> evaluate in new System.Func<string, double>[] { FormulaSolverTTT.Evaluate,
			FormulaSolverTPRY.Evaluate, FormulaSolverTMG.Evaluate, FormulaSolver.Evaluate })
		{
			// Division and multiplication have the same precedence and are worked left to right:
			// 12/3 is 4, and 4*4 is 16. 7/2 gives 3.5, not a whole number.
			Assert.Equal(16, evaluate("12/3X4".Replace("X", "*")));
			Assert.Equal(3.5, evaluate("7/2"));
			// A formula that ends in an operator evaluates to 0.
			Assert.Equal(0, evaluate("7+"));
		}
	}
}
