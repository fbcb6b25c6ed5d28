/*
 * Sets a volume slider from AudioController each time it is enabled: music volume when the parent
 * object's name contains "Music", sound volume otherwise. AudioChange and MusicChange write the
 * slider's value back to the matching setting.
 */
using UnityEngine;
using UnityEngine.UI;


public class SliderSoundControler : MonoBehaviour
{


    void OnEnable()
    {
        SetSlidersValue();
    }

    void SetSlidersValue()
    {
        Debug.Log("SoundController sliders value set ");
        // The choice depends on the parent's name, so renaming that object changes which volume
        // the slider shows.
        if (gameObject.transform.parent.gameObject.name.Contains("Music"))
        {    // объявляем ползунки для громкости музыки и звуков независимо
            gameObject.GetComponent<Slider>().value = AudioController.inst.MusicVolume;
        }
        else
        {
            gameObject.GetComponent<Slider>().value = AudioController.inst.AudioVolume;
        }

    }

    public void AudioChange()
    {
        AudioController.inst.AudioVolume = gameObject.GetComponent<Slider>().value;// устанавливаем громкость звуков
    }

    public void MusicChange()// устанавливаем громкость музыки
    {
        AudioController.inst.MusicVolume = gameObject.GetComponent<Slider>().value;
    }

}
