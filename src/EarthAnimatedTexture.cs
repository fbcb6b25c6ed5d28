/*
 * Maps a year to one tile of a sprite-sheet texture on this sphere and turns the sphere about X by
 * a matching angle. planetStateYears gives the year that starts each state. The search picks the
 * first entry at or after a year, which suits an ascending list. Start precomputes one angle per
 * state and then shows the state for the earliest year.
 */
using UnityEngine;
using UnityEngine.Assertions.Comparers;

public class EarthAnimatedTexture : Singleton<EarthAnimatedTexture>
{
    public int columns = 2;
    public int rows = 2;

    public long[] planetStateYears;

    private Vector3[] _angles;
    private Quaternion x;

    private GameObject _sphere;

    private Vector3 xEnd=new  Vector3(360f, 0, 0);
    private Vector3 xStart= new Vector3(90f, 0, 0);

    void Start()
    {
        _sphere = gameObject;
        _sphere.transform.localRotation = Quaternion.Euler(90f, 0, 0);
        // The 90 to 360 degree range is split evenly; e.g. three states give a delta of 90 and
        // angles 180, 270 and 360, so even the first state sits one step past 90.
        var delta = (xEnd.x - xStart.x)/planetStateYears.Length;
        _angles = new Vector3[planetStateYears.Length];
        float currentAngle = xStart.x;

        for (int i = 0; i < _angles.Length; i++)
        {
            currentAngle += delta;
          
            _angles[i] = new Vector3(currentAngle, 0, 0);
        }

        SetOffset(-4500000000L);
    }

  
    public void SetOffset(long year)
    {
        int index = DetectIndexByYear(year);

        ApplyOffset(index);

    }

    /// <summary>
    /// Returns the first index whose year is at or after the given one, or the last index when none
    /// is; e.g. years {-4.5e9, -2e9, 0} and year -3e9 give index 1.
    /// </summary>
    private int DetectIndexByYear(long year)
    {
        int index = planetStateYears.Length - 1;
        for (int i = 0; i < planetStateYears.Length; i++)
        {
            if (planetStateYears[i] >= year)
            {
                index = i;
                break;
            }
        }
        
        return index;
    }


    private void ApplyOffset(int index)
    {
        // Tiles are 1/rows wide and 1/columns tall; with the default 2×2 grid, index 3 gives tile
        // (1,1) and offset (0.5, 0), and index 0 gives offset (0, 0.5).
        var tileSize = new Vector2(1.0f / rows, 1.0f / columns);

        int tileX = index % rows;
        int tileY = index / columns;
      

        var offset = new Vector2(tileX * tileSize.x, 1.0f - tileSize.y - tileY * tileSize.y);

        // sharedMaterial changes the material asset itself, so every renderer using it shows the
        // same tile.
        GetComponent<Renderer>().sharedMaterial.SetTextureOffset("_MainTex", offset);
        GetComponent<Renderer>().sharedMaterial.SetTextureScale("_MainTex", tileSize);
        _sphere.transform.localRotation = Quaternion.Euler(_angles[index].x,0, 0);


        
    }
}
