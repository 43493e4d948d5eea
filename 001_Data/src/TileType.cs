public enum TileType {
	Grass
}
