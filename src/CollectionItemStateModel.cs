/// <summary>
/// The saved state of one collection item: its numeric id, its name and whether it was collected.
/// </summary>
public class CollectionItemStateModel
{
    public int id;
    public string name;
    public bool collected = false;

}
