/*
 * Shows longer texts in a panel, records each one with DairyView, and broadcasts "PanelOpened" so
 * the short-message panel hides. Passing an array queues all the texts. The first is shown at
 * once, and each HidePanel shows the next one a second later. OnCloseText handlers run once on the
 * next close and are then cleared. NextPage and PreviousPage cycle through the pages list.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class TextDisplayView : Singleton<TextDisplayView>
{
    public GameObject rootPanel;
    public Text text;
    public Scrollbar Scroll;

    string currentMessage;
    List<string> pages;
    int pageNum;

    public Button NextBtn;
    public Button PrevBtn;

    Queue<string> messages = new Queue<string>();
    /// <summary>
    /// Page length limit in characters used when splitting text into pages.
    /// </summary>
    int charByPage = 220;

    public event Action OnCloseText;

    public void OnEnable()
    {
    }

    public void ShowText(string message)
    {
        ShowTextWithoutCode(message);
        Spy.Inform(Spy.Act.LookInfo, "unknownKey", Spy.MessagesType.commonText.ToString(), message);
        Scroll.value = 1;
    }

    public void ShowTextWithoutCode(string message)
    {
        text.text = MessagesView.DoTags(message);
        DairyView.AddMessage(message);
        rootPanel.SetActive(true);
        // The scrollbar is reset each time so a new text starts at the same scroll position.
        Scroll.value = 1;
        Efir.Broadcast("PanelOpened", rootPanel);

    }

    public void ShowText(params string[] messages)
    {
        foreach (string message in messages)
            this.messages.Enqueue(message);
        // The first queued text is shown now. If it is null or empty nothing is shown, and the
        // remaining texts wait for ShowMessageFromQueue.
        string firstMessage = this.messages.Dequeue();
        if (!string.IsNullOrEmpty(firstMessage))
            ShowText(firstMessage);
        Scroll.value = 1;
    }

    public static void ShowTextByCode(string code)
    {
        string message = MissionManager.inst.currentMission.GetMessage(code);

        // Mission texts take priority over CommonMessages for the same code.
        if (message == null)
            message = CommonMessages.Get(code);

        inst.ShowTextWithoutCode(message);

        Spy.Inform(Spy.Act.LookInfo, code, Spy.MessagesType.commonText.ToString(), message);
        inst.Scroll.value = 1;
    }

    public void ShowMessageFromQueue()
    {
        if (messages.Count > 0)
            ShowText(messages.Dequeue());
    }

    public void HidePanel()
    {
        rootPanel.SetActive(false);
        if (OnCloseText != null)
        {
            // Handlers run once and are then dropped, so each subscription applies only to the
            // next close.
            OnCloseText();
            OnCloseText = null;
        }
        // The next queued text appears one second after closing. With an empty queue the invoked
        // call does nothing.
        Invoke("ShowMessageFromQueue", 1f);
    }

    public void NextPage()
    {
        pageNum++;
        // The index wraps both ways, so it stays valid when pageNum goes negative. With 3 pages,
        // pageNum 4 gives index 1 and pageNum -1 gives index 2.
        text.text = pages[(pageNum % pages.Count + pages.Count) % pages.Count];
    }

    public void PreviousPage()
    {
        pageNum--;
        // With 3 pages, stepping back from 0 gives pageNum -1, -2, -3, which map to indices 2, 1,
        // 0.
        text.text = pages[(pageNum % pages.Count + pages.Count) % pages.Count];
    }

    List<string> splitMessageByPages(string message)
    {

        List<string> pageList = new List<string>();
        // Newlines are removed and words split on single spaces. A word joins the current page
        // while the page plus the word is shorter than charByPage; otherwise it starts a new page.
        // The length check does not count the joining space.
        string[] words = message.Replace("\n", string.Empty).Split(' ');
        int lastPage = 0;
        foreach (string word in words)
        {
            if (pageList.Count < 1)
            {
                pageList.Add(word);
            }
            else if ((pageList[lastPage] + word).Length < charByPage)
            {
                pageList[lastPage] = pageList[lastPage] + " " + word;
            }
            else
            {
                pageList.Add(word);
                lastPage++;
            }
        }
        // Each new split starts at page 0, and the navigation buttons appear only when there is
        // more than one page.
        pageNum = 0;

        PrevBtn.gameObject.SetActive(pageList.Count > 1);
        NextBtn.gameObject.SetActive(pageList.Count > 1);

        return pageList;
    }
}
