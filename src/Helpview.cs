/*
 * Help-mode toggle button. A click flips HelpMode, which swaps the cursor, the button sprite and
 * the animator state. It shows the start help panel only when the main camera is active, and
 * raises HelpActivate or HelpDeactivate for listeners. Hover highlighting swaps the sprite only
 * while help mode is off.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Helpview : Singleton<Helpview>,IPointerClickHandler
{
	[HideInInspector]
	public bool HelpMode = false;
	public Shader HiglightMaterial;
	[HideInInspector]
	public EnviromentMode Mode = EnviromentMode.StartMode;
	public enum EnviromentMode
	{
		StartMode,
		MissionMode
	}
	public Sprite Normal;
	public Sprite Pressed;

	public GameObject StartHelp;
    public event System.Action HelpActivate;
    public event System.Action HelpDeactivate;

    void Awake()
    {
        // Sets the shared singleton field so inst returns this component.
        instance = this;
    }


	void Start () {
        Singleton<ObjectTooltip>.inst.HideTooltip();
		this.StartHelp.SetActive(false);
	}

    public void OnPointerClick(PointerEventData eventData)
    {
        this.ChangeHelpMode();
    }

    //вызывается при нажатии на кнопку
    public void ChangeHelpMode()
    {
        HelpMode = !HelpMode;
        if (HelpMode == true)
        {
            Singleton<SetCursor>.inst.SetHelpCursor();
            this.GetComponent<Image>().overrideSprite = this.Pressed;
            this.GetComponent<Animator>().SetBool("Pressed", true);
            // The start help panel is shown only while the main mission camera object is active.
            if (Singleton<MissionManager>.inst.mainCamera.activeSelf)
            {
                this.StartHelp.SetActive(true);
            }          
            // Events are null-checked because they may have no subscribers.
            if (HelpActivate != null)
                HelpActivate();
        }
        else
        {
            Singleton<SetCursor>.inst.SetCustomCursor();
            this.GetComponent<Image>().overrideSprite = this.Normal;
            this.GetComponent<Animator>().SetBool("Pressed", false);
			this.StartHelp.SetActive(false);
            if (HelpDeactivate != null)
                HelpDeactivate();
        }
    }

    public void OnDropDebug()
    {
        Debug.Log("Open DEBUG");
        Singleton<DEBUG>.inst.ShowMenu();
    }

    //меняет цвет картинки при наведении мыши
	public void Highlight(bool value)
    {
        // In help mode the button keeps its Pressed sprite, so hovering cannot reset it.
        if (HelpMode == false)
        {
			if (value == false) 
			{
				this.GetComponent<Image> ().overrideSprite = this.Normal;
			} 
			else 
			{
				this.GetComponent<Image> ().overrideSprite = this.Pressed;
			}
        }
    }
}
