namespace Calretro.Game.Gui.Multiplayer.ModeOptions
{
	/// <summary>
	/// Kinds of match; UIModeMatch and UIModeLevels both use these through their type field.
	/// </summary>
	public enum MatchTypes
	{
		death,
		race,
	}
}
