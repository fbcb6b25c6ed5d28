/*
 * Shows temperature and humidity as whole numbers. For example, Set(21, 40) shows "21 °C" and "40
 * %".
 */
using UnityEngine;
using UnityEngine.UI;

public class TermostatView : Singleton<TermostatView> {

    public Text temperatureText;
    public Text wetText;

    public void Set(int temperature, int wet)
    {
        temperatureText.text = temperature + " °C";
        wetText.text = wet + " %";
    }

}
