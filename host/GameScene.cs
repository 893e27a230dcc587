using UnityEngine;

/// <summary>The scene "gameScene": gameplay managers, camera, player, HUD.</summary>
public static class GameScene
{
	public static void Build()
	{
	}

	/// <summary>Prints the game state the HUD shows (score digits, health bar) when the HUD is up.</summary>
	public static void ShowHud()
	{
	}
}
