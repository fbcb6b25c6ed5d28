/// <summary>
/// Steps of the older mission 2 path (TreeMission): the start, its three locations and the end.
/// </summary>
public enum Missin2Locations
{
    Start,
    Forest,
    Lake,
    Land,
    End
}
