/// <summary>
/// Kinds of map tile; the enum's one member is Grass.
/// </summary>
public enum TileType {
	Grass
}
