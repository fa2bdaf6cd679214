namespace CalveNor.SyviRex
{
	/// <summary>
	/// What a game's saved state holds besides its own fields: the slot of a game saved to resume, if any.
	/// </summary>
	public class BaseStatistics
	{
		public string gameSaveSlot;
	}
}
