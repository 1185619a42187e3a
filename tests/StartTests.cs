/*
 * Plays from the start menu through the world map into the first story level, checking each scene,
 * the map file, ground colliders, and a tagged player once Escape closes the level's opening
 * overlay.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartGoesFromTheMenuThroughTheWorldMapIntoLevel101WithAPlayer()
	{
		GameHarness.Start();
		Assert.Equal("StartMenu", Application.loadedLevelName);
		GameHarness.Run("click Play", "frames 100");
		Assert.Equal("WorldMap", Application.loadedLevelName);
		GameHarness.Run("key Return", "frames 200");
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.EndsWith("map101.tmx", CCStateMachine.getInstance().map.GetFile());
		int ground = LayerMask.NameToLayer("Ground");
		Assert.Contains(Object.FindObjectsOfType<Collider2D>(), c => c.gameObject.layer == ground);
		GameHarness.Run("key Escape", "frames 60");
		Assert.NotEmpty(GameObject.FindGameObjectsWithTag("Player"));
	}
}
