using UnityEngine;

/// <summary>
/// The player in the maze. The arrow keys move it to the neighbouring cell where a passage joins
/// them, and the room it stands in is the one whose challenge it can take.
/// </summary>
public class Player : MonoBehaviour
{
	private MazeCell currentCell;

	public void SetLocation(MazeCell cell)
	{
		currentCell = cell;
		ApplicationModel.currentRoominMaze = Maze.mz.rooms.IndexOf(cell.room);
		GameManager.gm.takeChallengeBtn.interactable = true;
		Debug.LogWarning("Player at " + cell.coordinates.x + "," + cell.coordinates.z + " in room " + ApplicationModel.currentRoominMaze
			+ ", prize " + cell.room.settings.prize + " in " + cell.room.settings.challengeSceneName);
	}

	private void Move(int direction)
	{
		MazeCell next = currentCell.passages[direction];
		if (next != null)
		{
			SetLocation(next);
		}
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.UpArrow))
		{
			Move(0);
		}
		else if (Input.GetKeyDown(KeyCode.RightArrow))
		{
			Move(1);
		}
		else if (Input.GetKeyDown(KeyCode.DownArrow))
		{
			Move(2);
		}
		else if (Input.GetKeyDown(KeyCode.LeftArrow))
		{
			Move(3);
		}
	}
}
