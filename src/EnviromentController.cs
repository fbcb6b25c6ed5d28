/*
 * Switches the game from mission selection into a mission and controls the shared camera.
 * CreateAndSwitchEnviroment hides the selection environment and loads and instantiates the mission
 * prefab from Resources. It then initialises the mission state, makes the camera orthographic and
 * hides the selection canvas. The camera helpers move, rotate and zoom the Camera object.
 * _orthographicSize is the default zoom, restored whenever the camera becomes orthographic.
 */
using UnityEngine;

public class EnviromentController : MonoBehaviour
{
    public GameObject MissonSelectionEnviroment;
    public GameObject Camera;
    public MissionEnviroment CurrentMissionEnviroment
    {
        get
        {
            return _currentMissionEnviroment;
        }
    }
    private MissionEnviroment _currentMissionEnviroment;
    public GameObject MissionSelectCanvas;
    private float _orthographicSize = 5.3f;

    public void CreateAndSwitchEnviroment(Mission mission)
    {
        MissonSelectionEnviroment.SetActive(false);

        // For a mission whose ID is 2, this loads
        // Resources/MissionsEnviromentPrefabs/Mission2/MissionEnviroment.
        string path = "MissionsEnviromentPrefabs/Mission" + mission.ID + "/MissionEnviroment";

        GameObject enviomentPrefab = Resources.Load<GameObject>(path);
        GameObject enviroment = Instantiate(enviomentPrefab);
        _currentMissionEnviroment = enviroment.GetComponent<MissionEnviroment>();
        // InitMissionState places the camera at the start scene's CameraPoint before the
        // projection is switched below.
        _currentMissionEnviroment.InitMissionState();
        SetPerspectiveCamera(false);
        MissionSelectCanvas.SetActive(false);
    }

    public void SetCameraPosition(Transform target_transform)
    {
        Debug.Log("Set Camera Pos: " + target_transform.position + " Rot: " + target_transform.rotation.eulerAngles);
        Camera.transform.position = target_transform.position;
        Camera.transform.rotation = target_transform.rotation;
    }

    public void SetCameraPosition(Vector3 pos, Vector3 rot)
    {
        Camera.transform.position = pos;
        Camera.transform.rotation = Quaternion.Euler(rot);
    }
    /// <summary>
    /// Moves the camera only; its rotation is kept.
    /// </summary>
    public void SetCameraPosition(Vector3 pos)
    {
        Camera.transform.position = pos;
    }

    public void SetPerspectiveCamera(bool state)
    {
        // Passing false makes the camera orthographic and resets its size to 5.3. Passing true
        // makes it perspective and leaves the size untouched.
        Camera.GetComponent<Camera>().orthographic = !state;
        if (!state)
        {
            Camera.GetComponent<Camera>().orthographicSize = _orthographicSize;
        }
    }

    public void SetCameraZoom(float orthographic_size)
    {
        Camera.GetComponent<Camera>().orthographicSize = orthographic_size;
    }

    /// <summary>
    /// Restores the default size of 5.3 after a SetCameraZoom call.
    /// </summary>
    public void SetPrevousCameraZoom()
    {
        Camera.GetComponent<Camera>().orthographicSize = _orthographicSize;
    }
}
