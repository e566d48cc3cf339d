/*
 * Starting the game puts the GameManager into its Game state.
 */
using UnityEngine;
using Xunit;

public class SmokeTests
{
    [Fact]
    public void GameStarts()
    {
        Game.Start();
        Assert.Equal(LANRIDOR.GameManager.GameState.Game, LANRIDOR.GameManager.Instance.state);
    }
}
