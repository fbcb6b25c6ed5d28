/*
 * Component that holds the Player record for this scene object.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public Player Player;

    public void LoadPlayerSaves()
    {
        
    }
}
