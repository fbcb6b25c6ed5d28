/*
 * Sets the Animator's "click" trigger each time this UI object is clicked; Start fetches the
 * Animator once.
 */
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;

public class AgressiveMan : MonoBehaviour, IPointerClickHandler {

   private Animator anim;

	// Use this for initialization
	void Start () {
	  anim = gameObject.GetComponent<Animator>();
	}
	
	public void OnPointerClick (PointerEventData eventData){
	  anim.SetTrigger("click");
	}
}
