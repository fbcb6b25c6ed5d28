/*
 * Puts a grid shader material on the sibling UI Image while GridEnable is set and removes it when
 * the flag is cleared. Work happens only when the flag changes.
 */
using UnityEngine;

public class HighLightGrid : MonoBehaviour {

	public bool GridEnable;
	public Shader Shade;
	public Color GridColor = new Color(0.44313726f, 0.7882353f, 0.92156863f, 1f);
	public float Density =  100f;
	private bool CurrentState;
	private Material CurrentMaterial;
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(CurrentState != GridEnable)
		{
			CurrentState = GridEnable;
			UnityEngine.UI.Image img = GetComponent<UnityEngine.UI.Image>();
			// The new state is already recorded, so without an Image nothing is retried until the
			// flag toggles again.
			if(img == null)
				return;
			if(GridEnable)
			{
				// One material is created and reused; density and color are reapplied on each
				// switch to on.
				if(CurrentMaterial == null){
					CurrentMaterial = new Material(Shade);					
				}
				CurrentMaterial.SetFloat("_Density", Density);
				CurrentMaterial.SetColor("_Color", GridColor);
				img.material = CurrentMaterial;
			}
			else
				img.material = null;
		}
	}
}
