/*
 * Empty concrete subclass that lets tests add AbstractGameManager's behaviour as a component.
 */
using Assets.Scripts.Engine.Game;

public class IntegrationTestGameManager : AbstractGameManager
{

}
