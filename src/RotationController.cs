/*
 * Spins its object about Angle at Speed every frame. When the cursor is within AffectedRadius
 * screen pixels of the object's screen centre and CursorOverlayTriger reports MouseOn, the
 * cursor's offset drives things instead. Its horizontal part sets the spin, its vertical part
 * tilts the parent, and the parent's scale grows toward Enlarge. Otherwise the spin returns to the
 * fixed rate, the scale shrinks back toward 1 and the parent's tilt eases back. Nothing happens
 * except a log message while RenderedByCamera is unset.
 */
using UnityEngine;
using UnityEngine.UI;

public class RotationController : MonoBehaviour {

    public Vector3 Angle;
    public float Speed;
    public Camera RenderedByCamera;
    public EarthInformation CursorOverlayTriger;
    public float AffectedRadius = 210f;
    public float LimitBend = 0.5f;
    public float Enlarge = 1.25f;

	void Update () {
        if(isActiveAndEnabled == false)
        {
            return;
        }
        Camera cam = RenderedByCamera;
        if (cam != null)
        {
            Vector3 mouse_pos = Input.mousePosition;
            // z is zeroed so the distance to the mouse is measured in the screen plane only.
            Vector3 obj_center_pos_in_scene_wiew = cam.WorldToScreenPoint(transform.position);
            obj_center_pos_in_scene_wiew.z = 0;
            Vector3 scale = transform.parent.localScale;
            float del = Time.deltaTime;

            Vector3 direct = mouse_pos - obj_center_pos_in_scene_wiew;
            Transform earthGroupTransform = transform.parent.transform;
            bool match = CursorOverlayTriger != null && CursorOverlayTriger.MouseOn ? true : false;
            if (Vector3.Distance(mouse_pos, obj_center_pos_in_scene_wiew) < AffectedRadius && match)
            {
                if (scale.x < Enlarge)
                {
                    // Scale grows by one unit per second on each axis, so going from 1 to 1.25
                    // takes about 0.25 s. The final frame can pass the limit.
                    scale += new Vector3(del, del, del);
                }

                // The spin rate scales with the cursor's horizontal offset. For example, an offset
                // of 105 px with a radius of 210 gives 105 × 4 / 210 = 2, twice the idle rate. A
                // cursor to the left of centre reverses the spin.
                transform.Rotate(Angle * direct.x * (4 / AffectedRadius) * Speed * Time.deltaTime);

                // rotation.x here is the quaternion's x component, not an angle. Tilting is always
                // allowed while its size is under LimitBend. Beyond that, tilting happens only
                // when its sign matches direct.y's sign.
                if (Mathf.Abs(earthGroupTransform.rotation.x) < LimitBend || Mathf.Sign(earthGroupTransform.rotation.x) == Mathf.Sign(direct.y))
                {
                    earthGroupTransform.Rotate(new Vector3(-direct.y * (3 / AffectedRadius) * Speed * Time.deltaTime, 0, 0));
                }
            }
            else
            {
                if (scale.x > 1f)
                {
                    scale -= new Vector3(del, del, del);
                }
                transform.Rotate(Angle * Speed * Time.deltaTime);
                if (Mathf.Abs(earthGroupTransform.rotation.x) > 0.01f)
                {
                    // The step is proportional to the current x component, so the easing slows
                    // near level and stops once |x| is 0.01 or less.
                    earthGroupTransform.Rotate(new Vector3(-earthGroupTransform.rotation.x * 0.8f * Speed * Time.deltaTime, 0, 0));
                }
            }
            // The adjusted scale is written back to the parent every frame, whichever branch ran.
            transform.parent.localScale = scale;
        }
        else
        {
            Debug.Log("Camera for Earth is not found");
        }
    }
}
