/*
 * Shows its prompt text at the mouse through the UI prompt controller, with a two-second cooldown.
 * _click stays false while a prompt is up, so repeated ShowPromt calls in that window do nothing.
 * Selectable is a plain flag that ItemObject reads.
 */
using UnityEngine;
using System.Collections;

public class ObjectWithPromt : MonoBehaviour
{
    [TextArea(3, 8)]
    public string Promt;
    private bool _selectable = true;
    private bool _click = true;

    public bool Selectable
    {
        get { return _selectable; }
        set { _selectable = value; }
    }

    public void ShowPromt()
    {
        StartCoroutine(PromtCoroutine());
    }

    public IEnumerator PromtCoroutine()
    {
        if (_click)
        {
            _click = false;
            Grid.UI.Promt.GetComponent<PromtController>().SetPromt(Promt, Input.mousePosition);
            yield return new WaitForSeconds(2);
            _click = true;
        }
    }
}
