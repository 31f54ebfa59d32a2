/*
 * Exposes the map's three district button groups and the spire's own button and notification
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game.UI.Controller.Elements
{
    public class ValtevoMapCanvasElements : MonoBehaviour
    {
        public ValtevoMapDistrictButtonElements theHallOfMemory;
        public ValtevoMapDistrictButtonElements theGuild;
        public ValtevoMapDistrictButtonElements theHarbour;
        public Button theSpireButton;
        public GameObject theSpireNotificationObj;
    }
}
