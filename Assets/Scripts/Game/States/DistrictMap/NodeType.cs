namespace Assets.Scripts.Game.States.DistrictMap
{
    /// <summary>
    /// Role of a navigation node for the citizens walking the district.
    /// </summary>
    public enum NodeType
    {
        Regular,
        Building,
        CongregationPoint,
        SpawnPoint
    }
}
