/// <summary>
/// Values of CharacterData.gender, which is an int.
/// </summary>
public static class Gender {
	public const int Man = 1;
}
