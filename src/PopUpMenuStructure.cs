using System;

/// <summary>
/// Тексты и действия двух кнопок всплывающего меню InGamePopUp. Действие может быть не задано,
/// тогда кнопка только закрывает меню.
/// </summary>
public class PopUpMenuStructure
{
    public Action OkAction;
    public Action CancelAction;
    public string OnOkBtnText;
    public string OnCancelBtnText;
}
