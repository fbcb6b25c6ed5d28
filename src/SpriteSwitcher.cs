/*
 * Shows the sprite at the given index on the target Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteSwitcher : MonoBehaviour {

	public Image image;
	public Sprite[] sprites;

	public void SetSprite(int number)
	{
		image.sprite = sprites [number];
	}
}
