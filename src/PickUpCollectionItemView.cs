/*
 * Panel for a collectable clicked in the scene. Show looks up the item's model in CommonData,
 * fills in the header and description, and records whether the item matches the selected
 * collection group and level. TryPickUp, used by the collect button, rejects a mismatch with a
 * message or calls PickUp. PickUp marks the item collected, saves it, destroys the scene object
 * and plays a sound, and the completed-collection message appears once the collection is full.
 * Show must run before TryPickUp because both read currentItem and currentItemModel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PickUpCollectionItemView : Singleton<PickUpCollectionItemView>
{
    public Image collectBtnImage;
    public Text collectBtnText;
    public Color activeCollectTextColor;
    public Color inactiveCollectTextColor;
    public Sprite activeCollectBtnSprite;
    public Sprite inactiveCollectBtnSprite;
    public GameObject PanelImage;
    public Text headerText;
    public Text descriptionText;
    public ScrollRect scrollRect;

    public CollectionCompletedControler CompletedMessager;

    bool _isRightCollection;
    bool _isLevelCorrect;

    LocationCollectionItem currentItem;
    CollectionItem currentItemModel;

    public static bool SkipLevelTest = false;

    void OnEnable()
    {
        Debug.Log("enable " + name);
        // The instance is set unconditionally, so the most recently enabled view wins.
        PickUpCollectionItemView .instance = this;
        Debug.Log("instance is " + PickUpCollectionItemView.instance.gameObject.name);
    }

    void Start()
    {
        PanelImage.SetActive(false);
    }

    public void Show(LocationCollectionItem item)
    {
        currentItem = item;
        currentItemModel = CommonData.inst.FindCollectionItem(item.name);
        if (currentItemModel != null)
        {
            headerText.text = item.name;
            descriptionText.text = MessagesView.DoTags(currentItemModel.description);

            // The argument means "looks collected". The button is drawn inactive unless the item
            // is uncollected and matches both group and level. SkipLevelTest does not affect how
            // the button looks.
            SetCollectButtonState(!checkCollectability(item, currentItemModel));
            Check(item, currentItemModel);

            PanelImage.SetActive(true);
            // For Unity's default bottom-to-top vertical scrollbar, a value of 1 is the top.
            scrollRect.verticalScrollbar.value = 1;

            Spy.Inform(Spy.Act.LookInfo, "collectionDescription_" + item.name, Spy.MessagesType.collectionMessage.ToString(), currentItemModel.description);
        }
        else
        {
            // In this case the description and the stored check flags keep the previous item's
            // values, and the panel is not activated.
            headerText.text = "ITEM NOT FOUND IN COMMON DATA!";
        }

        // The broadcast runs even when the item is not found, so any short message on screen is
        // hidden.
        Efir.Broadcast("PanelOpened", this);
    }

    bool checkCollectability(LocationCollectionItem item, CollectionItem currentItemModel)
    {
        if (item.collected == false && LocationCollectionsManager.inst.selectedCollectionGroup == currentItemModel.getGroup() && currentItemModel.level == LocationCollectionsManager.inst.GetSelectedCollectionLevel())
            return true;
        
        return false;
    }

    void ScaleWindow()
    {
        Image img = PanelImage.GetComponent<Image>();

        // Scales the panel so that 1.5 times its preferred height fills the screen. For example, a
        // screen 1080 pixels high and a preferred height of 480 give 1080 / 720, a scale of 1.5.
        float scale = Screen.height / (img.preferredHeight * 1.5f);

        img.rectTransform.localScale = new Vector3(scale, scale, 1);
    }

    void Check(LocationCollectionItem item, CollectionItem currentItemModel)
    {
        if (SkipLevelTest)
        {
            // The test flag marks both checks as passed so any item can be picked up.
            _isLevelCorrect = _isRightCollection = true;
            return;
        }

        _isRightCollection = false;
        _isLevelCorrect = false;

        if (LocationCollectionsManager.inst.selectedCollectionGroup == currentItemModel.getGroup())
            _isRightCollection = true;

        if (currentItemModel.level == LocationCollectionsManager.inst.GetSelectedCollectionLevel())
            _isLevelCorrect = true;
    }

    public void TryPickUp()
    {
        if (!_isRightCollection)
        {
            MessagesView.ShowMessageByCode("CollectionWrongType", 7);
            return;
        }
        if (!_isLevelCorrect)
        {
            string itemNames = string.Empty;
            // Lists the names of unfinished items one level below the clicked item, in lower case,
            // separated by commas and ending with a period. For example, Shell and Stone become
            // "shell, stone.". If none are found, the string is empty.
            List<CollectionItem> collectionsOfNecesseryLevel = LocationCollectionsManager.inst.selectedCollectionGroup.items.FindAll(x => x.level == currentItemModel.level - 1 && x.count != x.maxCount);
            foreach (CollectionItem item in collectionsOfNecesseryLevel)
            {
                if (collectionsOfNecesseryLevel.IndexOf(item) != collectionsOfNecesseryLevel.Count - 1)
                    itemNames += item.name.ToLower() + ", ";
                else
                    itemNames += item.name.ToLower() + ".";
            }
            // The CollectionWrongLevel text is used as a format string, with the list inserted at
            // {0}.
            MessagesView.inst.ShoMessage(string.Format(CommonMessages.Get("CollectionWrongLevel"), itemNames), 5);
            return;
        }

        PickUp();
        // Fullness is checked after PickUp so that the item just taken is counted.
        if (LocationCollectionsManager.inst.IsCollectionFull())
        {
            CompletedMessager.Present();
        }
    }

    public void PickUp()
    {
        // collected must be set before SaveState, because SaveState ignores uncollected items.
        currentItem.collected = true;
        CommonData.inst.PickUpCollectionItem(currentItem.name);
        currentItem.SaveState();

        SetCollectButtonState(true);
        PanelImage.SetActive(false);

        Spy.Inform(Spy.Act.ItemCollect, currentItem.name, currentItem.id.ToString());

        // Destroy takes effect at the end of the frame, so the reference is cleared afterwards to
        // keep a second PickUp from touching it.
        Destroy(currentItem.gameObject);

        currentItem = null;

        // The collect button image must carry a CollectBtnSound component.
        collectBtnImage.GetComponent<CollectBtnSound>().PlayTake();
    }

    private void SetCollectButtonState(bool collected)
    {
        collectBtnImage.sprite = collected ? inactiveCollectBtnSprite : activeCollectBtnSprite;
        collectBtnText.color = collected ? inactiveCollectTextColor : activeCollectTextColor;
    }

    public void Hide()
    {
        PanelImage.SetActive(false);
    }
}
