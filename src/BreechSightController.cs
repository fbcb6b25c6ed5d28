/*
 * Runs a rifle-sight cursor for a mini-game. Each frame the cursor follows the mouse, converted to
 * world space by InventoryController's camera. A press raycasts from the main camera and raises
 * the event of each MissionObject whose first activator type is Rifle; if none is hit, it starts
 * ScaleController and plays a zoom sound. On release it reports MGSuccess for the same targets
 * when ScaleController says Catched, then plays a shot and stops the scale. Start shows the
 * ExitMiniGame object and OnDestroy hides it.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

public class BreechSightController : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerDownHandler, IPointerUpHandler  {

    private RectTransform rectTransform;
    // The press already fired the target's event, so the click of the same press does not again.
    private bool catchedOnDown;
    // Use this for initialization
    void Start () {
        rectTransform = GetComponent<RectTransform>();
        // Entering the sight clears the item currently selected in the inventory.
        Singleton<InventoryController>.inst.SetCurrentUsedItem(null);
        Singleton<ScaleController>.inst.ExitMiniGame.SetActive(true);
    }
    
    // Update is called once per frame
    void Update () {
       Vector3 position = Input.mousePosition;
       position = Singleton<InventoryController>.inst.camera.ScreenToWorldPoint(position);
       // Only x and y follow the mouse; the transform keeps its existing z.
       rectTransform.transform.position = new Vector3(position.x,position.y, rectTransform.position.z);
    }
    
    public void OnBeginDrag(PointerEventData eventData){
      
    }
    
    public void OnEndDrag(PointerEventData eventData){
    }
    
    public void OnDrag(PointerEventData eventData){
      // While the pointer is dragged, the ScaleController object is kept enabled.
      Singleton<ScaleController>.inst.gameObject.SetActive(true);
    }
    
    public void OnPointerClick (PointerEventData eventData) {
       // The event system sends the click after the up event. A press already handled on down
       // skips the repeated raycast; otherwise the click raycasts again and can still raise a
       // target's event.
       if (catchedOnDown)
          return;
       Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
       // RaycastAll returns every hit within 1000 units, in no guaranteed order, so several Rifle
       // targets under the pointer can each raise their event.
       RaycastHit[] hits = Physics.RaycastAll(ray,1000f);
       Debug.Log(hits.Length+" "+hits);
       foreach(RaycastHit ht in hits) {
          MissionObject mObject = ht.collider.gameObject.GetComponent<MissionObject>();
          if(mObject != null){
             // activatorType must hold at least one element for this check.
             if(mObject.activatorType[0] == ItemTypes.Rifle) {
                   Singleton<MissionEventsManager>.inst.HandleEvent(mObject.eventName, mObject.gameObject);
                   Singleton<ScaleController>.inst.Activate(false);
             }
          }
       }
       
    }
    
    public void OnPointerDown(PointerEventData eventData){
       bool catched = false;
       Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
       RaycastHit[] hits = Physics.RaycastAll(ray,1000f);
       Debug.Log(hits.Length+" "+hits);
       foreach(RaycastHit ht in hits) {
          MissionObject mObject = ht.collider.gameObject.GetComponent<MissionObject>();
          if(mObject != null){
             if(mObject.activatorType[0] == ItemTypes.Rifle) {
                   Singleton<MissionEventsManager>.inst.HandleEvent(mObject.eventName, mObject.gameObject);
                   Singleton<ScaleController>.inst.Activate(false);
                   catched = true;
             }
          }
       }
       // Stored for the click that belongs to the same press.
       catchedOnDown = catched;
       if(!catched){
           // When no target is hit, the scale mini-game starts: Activate(true), then OnEnable is
           // called directly.
           Singleton<ScaleController>.inst.Activate(true);
           Singleton<ScaleController>.inst.OnEnable();
           Singleton<AudioController>.inst.PlaySeparateSound("zoom_tiger", 0f, 0f);
       }
    }
    
    public void OnPointerUp(PointerEventData eventData){
     
       // MGSuccess is raised for each Rifle target under the pointer at release. The shot sound
       // and Activate(false) run whether or not the check passed.
       if(Singleton<ScaleController>.inst.Catched()){
           Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
           RaycastHit[] hits = Physics.RaycastAll(ray,1000f);
           Debug.Log(hits.Length+" "+hits);
           foreach(RaycastHit ht in hits) {
              MissionObject mObject = ht.collider.gameObject.GetComponent<MissionObject>();
              if(mObject != null){
                 if(mObject.activatorType[0] == ItemTypes.Rifle) {
                       Singleton<MissionEventsManager>.inst.HandleEvent("MGSuccess", mObject.gameObject);
                 }
              }
           }
       }
       Singleton<AudioController>.inst.PlaySeparateSound("shoot", 0f, 0f);
       Singleton<ScaleController>.inst.Activate(false);
    }
    
    void OnDestroy(){
      Singleton<ScaleController>.inst.ExitMiniGame.SetActive(false);
    }
}
