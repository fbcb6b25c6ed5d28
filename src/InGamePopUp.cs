/*
 * Pop-up menu with two buttons. ShowPopUp writes the texts of a PopUpMenuStructure on the buttons
 * and opens the panel. Either button closes the panel and then runs its action, if one is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class InGamePopUp : Singleton<InGamePopUp>
{
    public GameObject panel;
    public Button okButton;
    public Button cancelButton;

    PopUpMenuStructure popUp;

    void Start()
    {
        okButton.onClick.AddListener(() => Close(popUp.OkAction));
        cancelButton.onClick.AddListener(() => Close(popUp.CancelAction));
    }

    public void ShowPopUp(PopUpMenuStructure popUp)
    {
        this.popUp = popUp;
        // The panel opens first: GetComponentInChildren finds nothing under an inactive object.
        panel.SetActive(true);
        okButton.GetComponentInChildren<Text>().text = popUp.OnOkBtnText;
        cancelButton.GetComponentInChildren<Text>().text = popUp.OnCancelBtnText;
    }

    void Close(Action action)
    {
        panel.SetActive(false);
        if (action != null)
            action();
    }
}
