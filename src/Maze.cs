using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds a grid of cells one cell a step, joined by passages into one maze, and groups the cells
/// into rooms: now and then a passage is a door and a new room begins behind it. Each room gets a
/// formula part as its prize and the challenge scene that wins it.
/// </summary>
public class Maze : MonoBehaviour
{
	// The maze in play.
	public static Maze mz;

	public IntVector2 size = new IntVector2(5, 5);
	public float doorProbability = 0.2f;
	// The prizes are the keypad's parts; a challenge scene is the coin toss or the formula solver.
	public string prizes = "0123456789+-X/";
	public string[] challengeScenes = { "CoinScene", "formulaSolveScene" };

	public bool isbuilding;
	public List<MazeRoom> rooms = new List<MazeRoom>();

	private MazeCell[,] cells;

	private void Awake()
	{
		mz = this;
		// The maze outlives its scene, so the player comes back to it from a challenge.
		DontDestroyOnLoad(gameObject);
	}

	public IntVector2 RandomCoordinates
	{
		get
		{
			return new IntVector2(Random.Range(0, size.x), Random.Range(0, size.z));
		}
	}

	private bool ContainsCoordinates(IntVector2 coordinate)
	{
		return coordinate.x >= 0 && coordinate.x < size.x && coordinate.z >= 0 && coordinate.z < size.z;
	}

	public MazeCell GetCell(IntVector2 coordinates)
	{
		return cells[coordinates.x, coordinates.z];
	}

	public IEnumerator Generate()
	{
		isbuilding = true;
		cells = new MazeCell[size.x, size.z];
		rooms = new List<MazeRoom>();
		// The newest cell grows the maze; one with no free neighbour left drops out.
		List<MazeCell> activeCells = new List<MazeCell>();
		activeCells.Add(CreateCell(RandomCoordinates, CreateRoom()));
		while (activeCells.Count > 0)
		{
			MazeCell current = activeCells[activeCells.Count - 1];
			List<int> freeDirections = new List<int>();
			for (int direction = 0; direction < MazeCell.directions.Length; direction++)
			{
				IntVector2 coordinates = current.coordinates + MazeCell.directions[direction];
				if (ContainsCoordinates(coordinates) && GetCell(coordinates) == null)
				{
					freeDirections.Add(direction);
				}
			}
			if (freeDirections.Count == 0)
			{
				activeCells.RemoveAt(activeCells.Count - 1);
				continue;
			}
			int chosen = freeDirections[Random.Range(0, freeDirections.Count)];
			MazeRoom room = Random.value < doorProbability ? CreateRoom() : current.room;
			MazeCell next = CreateCell(current.coordinates + MazeCell.directions[chosen], room);
			current.passages[chosen] = next;
			next.passages[(chosen + 2) % 4] = current;
			activeCells.Add(next);
			yield return null;
		}
		isbuilding = false;
	}

	private MazeCell CreateCell(IntVector2 coordinates, MazeRoom room)
	{
		MazeCell cell = new MazeCell(coordinates, room);
		cells[coordinates.x, coordinates.z] = cell;
		return cell;
	}

	private MazeRoom CreateRoom()
	{
		MazeRoom room = new MazeRoom();
		room.settings.prize = prizes.Substring(Random.Range(0, prizes.Length), 1);
		room.settings.challengeSceneName = challengeScenes[Random.Range(0, challengeScenes.Length)];
		rooms.Add(room);
		return room;
	}
}
