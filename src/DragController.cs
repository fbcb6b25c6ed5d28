/*
 * Unity invokes the empty Start and Update callbacks, so attaching this component changes nothing
 * at runtime.
 */
using UnityEngine;
using UnityEngine.UI;

public class DragController : MonoBehaviour {
    
    private void Start() {
        
    }
    
    private void Update() {
        
    }
    
}
