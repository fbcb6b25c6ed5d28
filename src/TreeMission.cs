/*
 * Runs a location-based quest. Each location has a Quests entry whose Messages are keyed by step,
 * and NextStep shows the current step's message behind a blackout before advancing. SetCurrentLoc
 * switches to another location: it enables only that location's entry collider and usable objects,
 * then restarts the steps with that location's quest. On a quest's last step, the entry colliders
 * of unused locations open again for the next pick, and the message is also matched on _previous.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;


[System.Serializable]
public class TreeMission : MissionEnviroment
{
    [SerializeField]
    public List<Quests> MissionQuests;    
    /// <summary>
    /// Set by NextQuest and NextStep; NextMessage and DisplayCurrentMessage read them.
    /// </summary>
    private Quests _currentQuest;
    private Messages _currentMessage;
    public Collider[] PointOfEnters;

    public ObjectWithPromt[] Objects;

    private Missin2Locations _loc;
    private Missin2Locations _previous;

    /// <summary>
    /// Starts at 0, so the first SetCurrentLoc with an id from 1 to 3 counts as a change.
    /// </summary>
    private int _currentLocID;
    [HideInInspector]
    public float Timer;

    /// <summary>
    /// _currentStep is the step NextStep shows next, _countOfSteps is the highest StepOfQuest in
    /// the current quest, and _part is the message part index, -1 before the first part.
    /// </summary>
    private int _currentStep = -1;
    /// <summary>
    /// Counts location changes; on the third one it forces _previous to End.
    /// </summary>
    private int _locationPassing;
    private int _countOfSteps;
    private int _part = -1;

    private List<Missin2Locations> _usedLocations=new List<Missin2Locations>();
    // Colliders that EnablePlayer(false) switched off, and only these come back on.
    private List<Collider> _disabledColliders = new List<Collider>();

    /// <summary>
    /// True while the player is choosing a location; SwitchScence makes no scene change in that
    /// state.
    /// </summary>
    private bool _selectLocation = true;


    /// <summary>
    /// _loc still holds its default enum value here, so the first quest is the one for that
    /// location.
    /// </summary>
    void Start()
    {
        NextQuest(_loc);

        NextStep(Missin2Locations.Start);
        // Objects[0] stays unselectable until the first location change.
        Objects[0].Selectable = false;


    }


    void Update()
    {

        // Space advances the quest step, and A jumps to a random location; Random.Range with ints
        // excludes the upper bound, so the id is 1, 2 or 3.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            NextStep(Missin2Locations.Start);
        }

        if(Input.GetKeyDown(KeyCode.A))
        {
            SetCurrentLoc(UnityEngine.Random.Range(1,4));
        }



    }
    
    /// <summary>
    /// With is_blackout true it freezes the colliders under this object, fades the blackout image
    /// from 0 to at least 0.8 alpha, then shows the text. With false it restores the colliders and
    /// hides the image at once.
    /// </summary>
    public IEnumerator ShowText(bool is_blackout, string text="")
    {
       
       
        if (is_blackout)
        {
           EnablePlayer(false);
            yield return new WaitForFixedUpdate();
        }
        // black-out text
        Debug.Log("Blackout Text!");
        Grid.TD.BlackoutImage.enabled = true;
        float speed = 2.2f;



        if (is_blackout)
        {
            Grid.TD.BlackoutImage.color = new Color(0f,0f,0f, 0f);

            while (Grid.TD.BlackoutImage.color.a < 0.8f)
            {
                float alpha = Grid.TD.BlackoutImage.color.a;

                // Alpha rises by 2.2 × Time.deltaTime each physics step, so reaching 0.8 takes
                // about 0.36 s of accumulated delta time.
                alpha += speed * Time.deltaTime;

                Grid.TD.BlackoutImage.color = new Color(0, 0, 0, alpha);
                yield return new WaitForFixedUpdate();


            }
            Grid.TD.SetActiv(true);
            Grid.TD.ChangeText(text );
        }
        else
        {
            EnablePlayer(true);
            Grid.TD.BlackoutImage.color = new Color(0f, 0f, 0f, 0f);
            Grid.TD.BlackoutImage.enabled = false;
           
        }

    }

    /// <summary>
    /// Moves the part index one step and clamps it; e.g. with 3 parts and _part at -1, forward
    /// calls return parts 0, 1, 2, 2, and a backward call at 0 stays at 0.
    /// </summary>
    public string NextMessage(bool next=true)
    {

        if (next)
        {
            _part++;

            if (_currentMessage.Parts.Length <= _part)
            {
                _part = _currentMessage.Parts.Length - 1;
               
            }
          
        }
        else
        {
            _part--;

            if(_part < 0)
            {
                _part = 0;
            }
        }
        Debug.Log("part  "+_part+" of "+ _currentMessage.Parts.Length);

        Debug.Log(_currentMessage.Parts[_part] +" " +_part);
        return _currentMessage.Parts[_part];
    }

    private void SetInteractibleObjects(List<ObjectWithPromt> list)
    {
    
        // Objects in the list become selectable; all others get a fixed refusal prompt and become
        // unselectable.
        foreach(ObjectWithPromt obj in Objects)
        {
            if(list.Contains(obj))
            {
                obj.Selectable = true;
               
                continue;
            }
            else
            {
                obj.Promt = "Это мне сейчас не нужно";
                obj.Selectable = false;
                
            }
        }

    }

    //pre-location chosing method
    public void SetCurrentLoc(int locationId)
    {
        if(_selectLocation)
        {
            _selectLocation = false;
        }

        // Picking the current location again does nothing.
        if(_currentLocID != locationId)
        {
            _locationPassing++;
            _currentLocID = locationId;
            // Both the old and the new location go into _usedLocations, so SceneSelectLocation
            // offers neither again.
            _previous = _loc;
            _usedLocations.Add(_previous);
            // Only on exactly the third change does _previous become End instead of the location
            // just left.
            if (_locationPassing== 3)
            {
                _previous = Missin2Locations.End;
            }



            // Ids other than 1, 2 and 3 leave _loc unchanged but still run the steps below.
            if (locationId == 1)
            {
                _loc = Missin2Locations.Forest;

            }
            else if (locationId == 2)
            {
                _loc = Missin2Locations.Lake;

            }
            else if (locationId == 3)
            {
                _loc = Missin2Locations.Land;

            }


            // Each entry collider needs a TypeOfScence; only the new location's collider stays
            // enabled, and its UsableItems decide which Objects can be selected.
            foreach (Collider coll in PointOfEnters)
            {
               
                if (coll.GetComponent<TypeOfScence>().Location != _loc)
                {
                    coll.enabled = false;
                }
                else
                {
                    SetInteractibleObjects(coll.GetComponent<TypeOfScence>().UsableItems);


                    coll.enabled = true;
                }


            }
            _usedLocations.Add(_loc);
             // NextQuest must run before NextStep, because NextStep reads the new quest's messages
             // and step count.
             NextQuest(_loc);
            NextStep(Missin2Locations.Start);
            
            if (!Objects[0].Selectable)
            {
                Objects[0].Selectable = true;
            }
        }

       
    }

    public void SceneSelectLocation()
    {
        _selectLocation = true;
        // Enables the entry colliders of locations not yet used and disables the rest.
        foreach (Collider coll in PointOfEnters)
        {
            if(!_usedLocations.Contains(coll.GetComponent<TypeOfScence>().Location))
            {
                Debug.Log(coll.GetComponent<TypeOfScence>().Location +" location enabled");
                coll.enabled = true;
               
            }
            else
            {
                Debug.Log(coll.GetComponent<TypeOfScence>().Location + " location disabled");

                coll.enabled = false;
            }
        }
    }

   
    public void EnablePlayer(bool value)
    {
       Collider[] cols= this.gameObject.GetComponentsInChildren<Collider>();
        foreach(Collider c in cols)
        {
            // A second disable without an enable keeps the earlier record, since already disabled
            // colliders are still in the list and are just set off again.
            if (!value && c.enabled)
                _disabledColliders.Add(c);
            if (_disabledColliders.Contains(c))
                c.enabled = value;
        }
        // Clearing on enable makes the next disable start a fresh record.
        if (value)
            _disabledColliders.Clear();
       
    }

    public string[] DisplayCurrentMessage()
    {
        return  _currentMessage.Parts;
    }

    /// <summary>
    /// The step count is the highest StepOfQuest among the quest's messages; e.g. steps 0, 1 and 2
    /// give a count of 2, so steps 0 and 1 take NextStep's normal branch and step 2 takes the
    /// location-change branch.
    /// </summary>
    public void NextQuest(Missin2Locations location)
    {
        _countOfSteps = 0;
        _currentStep = 0;
        _part = -1;
       

        _currentQuest= MissionQuests.Find(x => x.Location == location);
        Debug.Log("Quest is "+_currentQuest.Location);
        for (int i = 0; i < _currentQuest.Messages.Count; i++)
        {
           
            if (_currentQuest.Messages[i].StepOfQuest > _countOfSteps)
            {
                _countOfSteps = _currentQuest.Messages[i].StepOfQuest;
            }
        }
        Debug.Log(_countOfSteps + " count");
      
    }

    public void NextStep(Missin2Locations previous= Missin2Locations.Start)
    {
        _part = -1;
        // On the last step, location selection reopens and the message must match both the step
        // and _previous, so the last message depends on where the player came from.
        if(_currentStep ==_countOfSteps)
        {
            Debug.Log("Location change");

          
           
            SceneSelectLocation();
            _currentMessage = _currentQuest.Messages.Find(x => x.StepOfQuest == _currentStep&&x.Previous==_previous);

        }
        else
        {
            Debug.Log("QUest mes count " + _currentQuest.Messages.Count);
            _currentMessage = _currentQuest.Messages.Find(x => x.StepOfQuest == _currentStep);
            

        }
        Debug.Log(" previous loc "+_previous +" Step is "+_currentStep);
        Debug.Log(_currentMessage.StepOfQuest);
        // _part was reset above, so NextMessage, evaluated before the coroutine starts, yields
        // part 0 of the new message.
        StartCoroutine(ShowText(true, NextMessage()));

        // Incremented after the message is chosen, so the next call shows the following step.
        _currentStep++;

    }

    /// <summary>
    /// Every item type advances the quest by one step.
    /// </summary>
    public void ItemDone(ItemTypes type)
    {
        if( type == ItemTypes.ZipPackage)
        {
            NextStep(Missin2Locations.Start);
        }
        else
        {
            NextStep(Missin2Locations.Start);
        }
    }
    

    /// <summary>
    /// The scene is changed only while no location is being chosen, and Scenes is searched by
    /// GameObject name.
    /// </summary>
    public void SwitchScence(string scene_name)
    {
        if (!_selectLocation)
        {
            Scene sc = Scenes.Find(x => x.gameObject.name == scene_name);
            if (sc != null)
            {
                int index = Scenes.IndexOf(sc);

                SwitchScene(index);
            }
            else
            {
                Debug.LogWarning("No Scene " + scene_name);
            }
        }

        // Entering a scene in Land while _currentStep is 1, i.e. right after its first message,
        // advances the quest.
        if(_loc == Missin2Locations.Land && _currentStep== 1)
        {
            NextStep(Missin2Locations.Start);
        }
    }
}

/// <summary>
/// All messages of one location's quest.
/// </summary>
[System.Serializable]
public class Quests
{
    public Missin2Locations Location;
    public List<Messages> Messages;
}


/// <summary>
/// One quest message: its step, the location the player must have come from for it to be picked on
/// the last step, and its text parts shown one at a time.
/// </summary>
[System.Serializable]
public class Messages
{
    public int StepOfQuest;
    public Missin2Locations Previous;
    [TextArea(3, 8)]
    public string[] Parts;

}


/// <summary>
/// Sits on each entry collider in PointOfEnters to name its location and the objects usable there.
/// </summary>
public class TypeOfScence : MonoBehaviour
{
    public Missin2Locations Location;
    public List<ObjectWithPromt> UsableItems;

}
