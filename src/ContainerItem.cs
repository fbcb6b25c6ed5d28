/*
 * An Item that counts how many times it has been filled and reports completion once. PickItem
 * moves the parent RectTransform to the mouse. PutIntoContainer swaps both sprites to PutingImage
 * and increments the count. When the count reaches Stack, it marks the container full and notifies
 * the TreeMission on the current mission environment, if that environment has one.
 */
using UnityEngine;
using System.Collections;

public class ContainerItem : Item
{
    public Sprite PutingImage;
    public int Stack = 1;
    private bool _containerFull;
    private int _currentStack = 0;

    public override void PickItem()
    {
        var rect = gameObject.transform.parent.GetComponent<RectTransform>();
        var mousePos = Input.mousePosition;
        rect.transform.position = new Vector3(mousePos.x, mousePos.y, rect.position.z);
    }

    public void PutIntoContainer()
    {
        if (!_containerFull)
        {
            GetComponentInParent<UnityEngine.UI.Image>().sprite = PutingImage;
            GetComponent<SpriteRenderer>().sprite = PutingImage;
            // With Stack = 3, the third call makes _currentStack 3 and ContainerFull returns true.
            // _containerFull then stays set, so later calls change nothing.
            _currentStack ++;
            if (ContainerFull())
            {
                _containerFull = true;
                TreeMission tree = Grid.ENV.CurrentMissionEnviroment.GetComponent<TreeMission>();
                if (tree != null)
                    Grid.ENV.CurrentMissionEnviroment.GetComponent<TreeMission>().ItemDone(ItemType);
            }
        }
    }

    bool ContainerFull()
    {
        // Uses >=, so a Stack of 0 or less counts as full after the first put.
        if (_currentStack >= Stack)
            return true;
        return false;
    }

    public int CurrentStack()
    {
        return _currentStack;
    }
}
