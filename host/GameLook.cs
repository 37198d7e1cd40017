// The Game level's extra look lines: the run's numbers as the game holds them.
using System.Globalization;
using System.IO;
using UnityEngine;

public static partial class Host
{
	static partial void LookGame(TextWriter output)
	{
		Game game = Game.sInstance;
		if (game == null || game.player == null) return;
		Player player = game.player;
		output.WriteLine(string.Format(CultureInfo.InvariantCulture, "game: distance {0:0} score {1} coins {2} carried {3} gas {4:0.#} gear {5} alive {6} timeScale {7:0.###}",
			game.distance, game.score, game.coins, player.coins, player.gas, player.gear, player.isAlive ? "yes" : "no", Time.timeScale));
	}
}
