/*
 * Fades the screen to black and back for the mission screens with the scene's UIController
 * (Grid.UI), which already fades its full-screen black image for the older mission path. A fade
 * started while another runs takes over the image: the older one ends where it stands.
 */
using System.Collections;
using UnityEngine;

public class FadeController : Singleton<FadeController>
{
    int _lastFade;

    public IEnumerator Blakout(bool is_blackout = true)
    {
        int fade = ++_lastFade;
        IEnumerator blakout = Grid.UI.Blakout(is_blackout);
        while (fade == _lastFade && blakout.MoveNext())
        {
            yield return blakout.Current;
        }
    }
}
