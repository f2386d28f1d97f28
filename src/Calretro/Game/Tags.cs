namespace Calretro.Game
{
	public static class Tags
	{
		public static readonly string TAG_BELT = "Belt";
	}
}
