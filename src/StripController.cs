/*
 * Moves an object vertically between StartPos and EndPos, stopping as soon as Catch is set. Move
 * resets position and speed through Start, then runs MoveCycles, which repeats MoveObjectCycle up
 * to ten times. Each cycle goes up to StartPos, then down to EndPos, then multiplies the speed by
 * 1.5. InUpSector sets Catch when the object is within 25 units below StartPos.
 */
using UnityEngine;
using System.Collections;

public class StripController : MonoBehaviour
{
    public Transform StartPos;
    public Transform EndPos;
    private Vector3 _targetPos;
    private Bounds _targetBounds;
    private Vector3 _currentPos;
    public bool Catch;
    private int _iterations = 0;
    private float _acceleration = 2.0f;
    private float _direction = 1.0f;


    // Use this for initialization
    void Start ()
    {
        _iterations = 0;
        _direction = 1;
        transform.position = StartPos.position;
        _currentPos = transform.position;
        _targetPos = StartPos.position;
        _targetBounds = new Bounds(_targetPos, Vector3.one * 0.02f);
    }
	
    IEnumerator MoveObjectCycle()
    {
        // Start places the object exactly at StartPos, so on the first cycle this loop ends at
        // once and the object heads down.
        while (gameObject.transform.position.y < StartPos.position.y && !Catch)
        {
            gameObject.transform.position += new Vector3(0, _direction / 10, 0);
            yield return new WaitForSeconds(0.001f - Mathf.Abs(_direction / 10));
        }
        _direction = -_direction;
        while (gameObject.transform.position.y > EndPos.position.y && !Catch)
        {
            gameObject.transform.position += new Vector3(0, _direction / 10, 0);
            yield return new WaitForSeconds(0.001f - Mathf.Abs(_direction / 10));
        }
        // Abs makes the next cycle start upward; the speed goes 1, 1.5, 2.25 and so on.
        _direction = Mathf.Abs(_direction) * 1.5f;
    }

    public void Move()
    {
        // Resets iterations, direction and position but not Catch, so once Catch is true,
        // MoveCycles ends without moving.
        Start();
        StartCoroutine(MoveCycles());
    }

    IEnumerator MoveCycles()
    {
        while(_iterations < 10 && !Catch)
        {
            yield return StartCoroutine(MoveObjectCycle());
            _iterations++;
        }
    }

    public bool InUpSector()
    {
        // For example, with StartPos at y 100, any y of 75 or more counts as caught.
        if (gameObject.transform.position.y >= StartPos.position.y - 25)
        {
            Catch = true;
        }
        else
        {
            Catch = false;
        }
        return Catch;
    }
}
