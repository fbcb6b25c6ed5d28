/*
 * Renders one quest row: the quest name, a check sprite chosen by completion, and the row hidden
 * when the quest is not visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestView : MonoBehaviour {

    public Text description;
    public Image checkedImage;
    public Sprite checkedSprite;
    public Sprite unChecedSprite;

    public void Fill(Quest q)
    {
        // World z is forced to 1 and local scale reset to one.
        transform.position = new Vector3(transform.position.x, transform.position.y, 1);
        transform.localScale = Vector3.one;
        description.text = q.name;
        checkedImage.sprite = q.compleated ? checkedSprite : unChecedSprite;
        gameObject.SetActive(q.visible);
    }
}
