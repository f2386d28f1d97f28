using System.Linq;
using Calretro.Game.Gui.Multiplayer;
using Calretro.Game.Gui.Multiplayer.PointsCount;
using Calretro.Game.Gui.Multiplayer.PointsCount.XML;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Calretro.Game.Tests
{
	public class BoardTests : Scene
	{
		[Fact]
		public void CountdownShowsEachNumberASecondFromTheHighestThenCallsTheAction()
		{
			var root = Make("countdown");
			// Built inactive so Countdown wakes only after its three numbered children exist.
			root.SetActive(false);
			for (int i = 0; i < 3; i++) Make(i.ToString(), root);
			var countdown = root.AddComponent<Countdown>();
			root.SetActive(true);
			bool ended = false;

			// Starts from the highest child, "2", and steps down one per second.
			countdown.StartCountdown(() => ended = true);
			Host.Frame();
			Assert.True(root.transform.Find("2").gameObject.activeSelf);
			// A little over a second, so the step to "1" has surely happened.
			Run(1.1f);
			Assert.True(root.transform.Find("1").gameObject.activeSelf);
			Assert.False(root.transform.Find("2").gameObject.activeSelf);
			Assert.False(ended);
			Run(1f);
			Assert.True(root.transform.Find("0").gameObject.activeSelf);
			Assert.True(ended);
			// The action runs when "0" shows, and the countdown then reports itself inactive.
			Assert.False(countdown.isActive);

			countdown.StopCountdown();
			Assert.All(root.transform.ToList(), g => Assert.False(g.activeSelf));
		}

		static Points Saved(string level, int player, int winners)
		{
			var points = Points.Load();
			points.GetLevel(level).AddPlayerWinners(player, winners);
			Points.Save(points);
			return points;
		}

		[Fact]
		public void PointsSavedForALevelAreLoadedBack()
		{
			Saved("level_1", 1, 2);
			Saved("level_1", 1, 1);
			var loaded = Points.Load();
			// Saves add up: 2 + 1 gives 3; a level never saved reads as 0.
			Assert.Equal(3, loaded.GetLevel("level_1").GetPlayer(1).winners);
			Assert.Equal(0, loaded.GetLevel("level_2").GetPlayer(1).winners);
		}

		[Fact]
		public void BoardShowsEachPlayersWinsOnTheLevel()
		{
			Saved("level_1", 0, 4);
			Saved("level_1", 1, 2);
			var board = Make("board");
			board.SetActive(false);
			// Column heights are measured between the down border at y 0 and the top border at y
			// 10.
			Make("border top", board).transform.localPosition = new Vector3(0, 10, 0);
			Make("border down", board);
			var columns = Enumerable.Range(0, 3).Select(i => Make("column " + i, board, typeof(ColumnView)).GetComponent<ColumnView>()).ToList();
			for (int i = 0; i < 3; i++) columns[i].playerId = i;
			var texts = Make("Points", board);
			for (int i = 0; i < 3; i++) Make("txt " + i, texts, typeof(Text));
			var points = board.AddComponent<PointsOnLevel>();
			board.SetActive(true);

			points.OnShowStatisticOnLevel("level_1");
			Assert.Equal(new[] { 4, 2, 0 }, columns.Select(c => c.pointView));
			Assert.Equal(new[] { "4", "2", "0" }, texts.GetComponentsInChildren<Text>().Select(t => t.text));
			// The best score, 4, is the scale for every column.
			Assert.All(columns, c => Assert.Equal(4, c.maxPoints));
			Run(2f);
			// 4 of 4 reaches the top border at 10; 2 of 4 stops halfway, at 5.
			Assert.Equal(10f, columns[0].transform.localPosition.y, 1);
			Assert.Equal(5f, columns[1].transform.localPosition.y, 1);

			// An unknown level resets every column and text to 0.
			points.OnShowStatisticOnLevel("never_played");
			Assert.All(columns, c => Assert.Equal(0, c.pointView));
			Assert.All(texts.GetComponentsInChildren<Text>(), t => Assert.Equal("0", t.text));
		}
	}
}
