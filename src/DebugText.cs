/*
 * Holds a text element, scrollbar and game object; serializable so Unity can store them.
 */
using UnityEngine.UI;
using UnityEngine;

[System.Serializable]
public class DebugText
{
		public Text TEXT;
		public Scrollbar SCROLL;
		public GameObject OBJECT;
}
