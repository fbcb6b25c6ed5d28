/// <summary>
/// Types of inventory items. Spy records the value names (ItemTypes.ToString()) in its acts.
/// </summary>
public enum ItemTypes
{
    Ballon,
    Cat,
    CuppingGlass,
    Dirt,
    FlareGun,
    Grass,
    Hat,
    InsulatingTape,
    IsolatedStick,
    Knife,
    Linner,
    Loupe,
    Machete,
    Meat,
    Med,
    MibileAquarium,
    NetFish,
    NetInsects,
    Rifle,
    Screwdriver,
    Shell,
    Shredder4000,
    Stick,
    ZipPackage,
    Zippo,
    crossbreedingKnife
}
