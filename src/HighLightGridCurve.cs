/*
 * Works like HighLightGrid but drives a shader with two curve centers, each with its own density
 * and aspect, plus an image shift. All values are pushed to a single reused material when the flag
 * turns on, and the material is removed from the Image when it turns off.
 */
using UnityEngine;

public class HighLightGridCurve : MonoBehaviour {

	public bool GridEnable;
	public Shader Shade;
	public Color GridColor = new Color(0.44313726f, 0.7882353f, 0.92156863f, 1f);
	public Vector3 CenterA = new Vector3(0.5f, 0.5f, 0);
	public float DensityA = 20f;
	public float AspectA = 0.4f;
	public Vector3 CenterB = new Vector3(0.5f, -0.1f, 0);
	public float DensityB = 20f;
	public float AspectB = 2f;

	public float ShiftByImage;

	private bool CurrentState;
	private Material CurrentMaterial;
	void Update () 
	{
		// Values are sent only on a change of the flag. Inspector edits made while the grid is
		// enabled take effect after it is toggled off and on.
		if(CurrentState != GridEnable)
		{
			CurrentState = GridEnable;
			UnityEngine.UI.Image img = GetComponent<UnityEngine.UI.Image>();
			// The state is already recorded, so a missing Image is not retried until the flag
			// changes.
			if(img == null)
				return;
			if(GridEnable)
			{
				if(CurrentMaterial == null){
					CurrentMaterial = new Material(Shade);					
				}
				CurrentMaterial.SetColor("_Color", GridColor);
				CurrentMaterial.SetVector ("_C1xy", CenterA);
				CurrentMaterial.SetVector ("_C2xy", CenterB);
				CurrentMaterial.SetFloat ("_C1density", DensityA);
				CurrentMaterial.SetFloat ("_C2density", DensityB);
				CurrentMaterial.SetFloat ("_C1as", AspectA);
				CurrentMaterial.SetFloat ("_C2as", AspectB);
				CurrentMaterial.SetFloat ("_ShiftByImage", ShiftByImage);

				img.material = CurrentMaterial;
			}
			else
				img.material = null;
		}
	}
}
