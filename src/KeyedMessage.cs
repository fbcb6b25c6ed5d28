/// <summary>
/// A mission text with its code, looked up by Mission.GetMessage.
/// </summary>
[System.Serializable]
public class KeyedMessage
{
    public string Name;
    public string Text;
}
