/*
 * Shows a ContainerItem's fill count on child TextMeshes: the first text shows the current count
 * and the last shows the Stack limit. Update rewrites the first text only when the count changes.
 * It also mirrors the count to a linked StacksController, which StacksController.AssotiateWithItem
 * sets.
 */
using UnityEngine;
using System.Collections;

public class Stacks : MonoBehaviour
{
    [HideInInspector]
    public TextMesh[] Texts;
    private Sprite _img;
    [HideInInspector]
    public StacksController StacksDisplay;
    private ContainerItem _container;

    // Use this for initialization
    void Start ()
    {
        _container = GetComponentInParent<ContainerItem>();
        Texts = GetComponentsInChildren<TextMesh>();
        // With a single TextMesh, index 0 and the last index are the same text, so the count later
        // replaces the limit.
        Texts[Texts.Length - 1].text = GetComponentInParent<ContainerItem>().Stack.ToString();
        // Offsets this object by one unit on every axis from its parent.
        transform.position = transform.parent.transform.position + Vector3.one;
    }

    void Update()
    {
        if(Texts[0].text != _container.CurrentStack().ToString())
        {
            Texts[0].text = _container.CurrentStack().ToString();
            if (StacksDisplay != null)
            {
                StacksDisplay.Texts[0].text = _container.CurrentStack().ToString();
            }
        }
    }
}
