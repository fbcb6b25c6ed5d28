/*
 * Fades the screen to black and back for the mission screens with the scene's UIController
 * (Grid.UI), which already fades its full-screen black image for the older mission path.
 */
using System.Collections;
using UnityEngine;

public class FadeController : Singleton<FadeController>
{
    public IEnumerator Blakout(bool is_blackout = true)
    {
        return Grid.UI.Blakout(is_blackout);
    }
}
