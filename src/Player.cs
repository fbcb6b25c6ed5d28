/*
 * Serializable player record: a name and the missions already completed.
 */
using System;
using System.Collections.Generic;
[Serializable]
public class Player
{
    public string Name;
    public List<Mission> CompletedMissions = new List<Mission>();
}
