/*
 * Subclass of GlobalEntities that adds nothing beyond an empty constructor.
 */
using Assets.Scripts.Engine.Game;
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class CubeGlobalEntities : GlobalEntities
    {
        public CubeGlobalEntities()
        {
        }
    }
}
