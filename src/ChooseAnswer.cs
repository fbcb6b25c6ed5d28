/*
 * Drives one clickable answer option. Setting Choosen asks a selector to accept or release the
 * option: a parent MapCaseEars if one exists, otherwise the shared MapCase. Only an accepted
 * selection keeps the chosen look. The option's sprites switch between ordinary, chosen and
 * highlighted states, and a coroutine flashes it red to mark a wrong answer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChooseAnswer : MonoBehaviour
{
    public Sprite ChoosenSprite;
    public Sprite OdinarySprite;
    public Sprite Hightlight;

    public Image RadioImage;
    public Sprite RadioOdinary;
    public Sprite RadioSelected;

    public Answer CurrentAnswer;

    private bool _chosen;

    public bool Choosen
    {
        get { return _chosen; }
        set
        {
            _chosen = value;
            // Looked up on every set, so an option placed under a MapCaseEars never reaches
            // MapCase.
            MapCaseEars ears = GetComponentInParent<MapCaseEars>();
            if (_chosen)
            {
                // The selector may refuse, for example when MapCase already holds as many answers
                // as CountOfSelectedAnswer allows; the flag is then reset below so the option
                // stays unchosen.
                if(ears != null ? ears.SelectAnswer(this) : Singleton<MapCase>.inst.SelectAnswer(this))
               { 
                    
                // Any exception from the sprite swap is caught and ignored; the selection was
                // already recorded by the selector at that point.
                try { 
                    GetComponent<Image>().sprite = ChoosenSprite;
                        RadioImage.sprite = RadioSelected;
                    }
                    catch { }
                }
                else
                {
                    _chosen = false;
                }
            }
            else
            {
                // The ordinary look is restored whether or not the selector had counted this
                // option.
                if(ears != null ? ears.DeselectAnswer(this) : Singleton<MapCase>.inst.DeselectAnswer(this))
                {
                  
                    GetComponent<Image>().sprite = OdinarySprite;
                    RadioImage.sprite = RadioOdinary;
                }
                else
                {
                    
                    GetComponent<Image>().sprite = OdinarySprite;
                    RadioImage.sprite = RadioOdinary;
                }
            }
        }
    }

    /// <summary>
    /// Fields are copied before Choosen because assigning Choosen runs the selection logic, which
    /// must see the copied sprites and answer.
    /// </summary>
    public void CopyFrom(ChooseAnswer a)
    {
        ChoosenSprite = a.ChoosenSprite;
        OdinarySprite = a.OdinarySprite;
        Hightlight = a.Hightlight;


        RadioImage = a.RadioImage;
        RadioOdinary = a.RadioOdinary;
        RadioSelected = a.RadioSelected;

        CurrentAnswer = a.CurrentAnswer;
        Choosen = a.Choosen;
    }

    /// <summary>
    /// Flips the selection through the Choosen setter, so a refused select leaves it false.
    /// </summary>
    public void Choose()
    {
       
        
        Choosen = !Choosen;
    }

    /// <summary>
    /// Hover feedback only: a chosen option keeps its chosen sprite.
    /// </summary>
    public void Highlight(bool value)
    {
        if (!_chosen)
        {
            if (value)
            {
                GetComponent<Image>().sprite = Hightlight;
            }
            else
            {
                GetComponent<Image>().sprite = OdinarySprite;
            }

        }
    }

    public void Incorrect()
    {
        StartCoroutine(IncorrectSubstrate());
    }

    /// <summary>
    /// Alternates red and white three times at 0.1 s steps, about 0.6 s in all, and always ends on
    /// white.
    /// </summary>
    private IEnumerator IncorrectSubstrate()
    {
        GetComponent<Image>().color = Color.red;
        yield return new WaitForSeconds(0.1f);
        GetComponent<Image>().color = Color.white;
        yield return new WaitForSeconds(0.1f);
        GetComponent<Image>().color = Color.red;
        yield return new WaitForSeconds(0.1f);
        GetComponent<Image>().color = Color.white;
        yield return new WaitForSeconds(0.1f);
        GetComponent<Image>().color = Color.red;
        yield return new WaitForSeconds(0.1f);
        GetComponent<Image>().color = Color.white;
        yield return new WaitForSeconds(0.1f);

    }

   

}
