// The start: does the engine's part for one small scene of the game, the multiplayer points board with its countdown,
// and prints what the game shows.
using System;
using Calretro.Game.Gui.Multiplayer;
using Calretro.Game.Gui.Multiplayer.PointsCount;
using Calretro.Game.Gui.Multiplayer.PointsCount.XML;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
	static GameObject Make(string name, GameObject parent, params Type[] components)
	{
		var g = new GameObject(name);
		if (parent != null) g.transform.SetParent(parent.transform, false);
		foreach (var c in components) g.AddComponent(c);
		return g;
	}

	static void Main()
	{
		// What earlier matches saved.
		var saved = Points.Load();
		saved.GetLevel("level_desert").AddPlayerWinners(0, 3);
		saved.GetLevel("level_desert").AddPlayerWinners(1, 5);
		Points.Save(saved);

		// The scene, built inactive and woken at once as a level load does.
		var canvas = new GameObject("Canvas");
		canvas.SetActive(false);
		var board = Make("Points board", canvas);
		Make("border top", board).transform.localPosition = new Vector3(0, 100, 0);
		Make("border down", board);
		var texts = Make("Points", board);
		for (int i = 0; i < 2; i++)
		{
			Make("player " + (i + 1), board, typeof(ColumnView)).GetComponent<ColumnView>().playerId = i;
			Make("count " + (i + 1), texts, typeof(Text));
		}
		board.AddComponent<PointsOnLevel>();
		var countdown = Make("Countdown", canvas);
		for (int i = 0; i < 4; i++) Make(i.ToString(), countdown);
		countdown.AddComponent<Countdown>();
		canvas.SetActive(true);

		PointsOnLevel.instance.OnShowStatisticOnLevel("level_desert");
		bool go = false;
		countdown.GetComponent<Countdown>().StartCountdown(() => go = true);

		string shown = null;
		while (!go)
		{
			Host.Frame(0.02f);
			foreach (Transform n in countdown.transform)
			{
				if (n.gameObject.activeSelf && n.name != shown)
				{
					shown = n.name;
					Console.WriteLine("{0,5:F2}s  countdown shows {1}", Time.time, shown);
				}
			}
		}
		Console.WriteLine("Match starts.");
		foreach (var column in board.GetComponentsInChildren<ColumnView>())
		{
			Console.WriteLine("{0}: {1} wins, column at {2:F0} of {3}", column.name,
				texts.transform.GetChild(column.playerId).GetComponent<Text>().text, column.transform.localPosition.y, 100);
		}
	}
}
