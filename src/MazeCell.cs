/// <summary>
/// One cell of the maze: where it stands, its room, and the neighbour that a passage joins it to in
/// each direction (null where a wall stands).
/// </summary>
public class MazeCell
{
	// North, east, south and west: a direction and the one two further on are opposites.
	public static readonly IntVector2[] directions =
	{
		new IntVector2(0, 1), new IntVector2(1, 0), new IntVector2(0, -1), new IntVector2(-1, 0)
	};

	public IntVector2 coordinates;
	public MazeRoom room;
	public MazeCell[] passages = new MazeCell[4];

	public MazeCell(IntVector2 coordinates, MazeRoom room)
	{
		this.coordinates = coordinates;
		this.room = room;
	}
}
