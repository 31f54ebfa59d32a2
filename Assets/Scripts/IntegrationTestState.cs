/*
 * Concrete game state that only forwards its manager and parent to AbstractGameState.
 */
using UnityEngine;
using Assets.Scripts.Engine.Game;

public class IntegrationTestState : AbstractGameState
{
    public IntegrationTestState(AbstractGameManager gameManager, AbstractController parent) : base(gameManager, parent) { }
}
