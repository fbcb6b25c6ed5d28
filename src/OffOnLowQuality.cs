using UnityEngine;

/// <summary>
/// Отключает объект при низком качестве графики и восстанавливает при повышении видимости.
/// </summary>
public class OffOnLowQuality : MonoBehaviour {
	// Use this for initialization
	void Start ()
	{
	    ChangeByQuality();
        MainController.RegisterQualityChangedListener(ChangeByQuality);
	}

    private void ChangeByQuality()
    {
        gameObject.SetActive(QualitySettings.GetQualityLevel() != 0 && QualitySettings.GetQualityLevel() != 1);
    }

    private void ChangeByQuality(int qualityIndex)
    {
        ChangeByQuality();
    }

    private void OnDestroy()
    {
        MainController.UnRegisterQualityChangedListener(ChangeByQuality);
    }
}
