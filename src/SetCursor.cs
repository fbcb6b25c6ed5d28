/*
 * Replaces the system cursor with a custom texture nine seconds after start, offers a help cursor,
 * restores the default cursor when disabled, and tracks in ccEnabled whether a custom cursor is
 * set.
 */
using UnityEngine;

public class SetCursor : Singleton<SetCursor> {
	public Texture2D cursorTexture;
	public Texture2D cursorHelp;
	public bool ccEnabled = false;
	
	void Start () {
		Invoke("SetCustomCursor", 9.0f);
	}
	
	void OnDisable() {
		Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
		ccEnabled = false;
	}
	
	public void SetCustomCursor() {
		Cursor.SetCursor(cursorTexture, Vector2.zero, CursorMode.Auto);
		Debug.Log("Custom cursor has been set.");
		ccEnabled = true;
	}
	
	public void SetHelpCursor() {
		Cursor.SetCursor(cursorHelp, Vector2.zero, CursorMode.Auto);
		ccEnabled = true;
	}
}
