/*
 * Each frame computes the aim angle from the screen-space vector pointing from the mouse to the
 * target, away from the pointer. It publishes that angle in the static angle field for
 * PlayerMovement's crosshair, and places this arrow one unit from its parent's offset pivot at
 * that angle.
 */
using UnityEngine;

public class RotateArrow : MonoBehaviour
{
    public Transform target;

    Vector2 mousePos;
    Vector2 objectPos;

    public static float angle;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.player != null)
        {
            mousePos = Input.mousePosition;
            objectPos = Camera.main.WorldToScreenPoint(target.position);
            mousePos.x = objectPos.x - mousePos.x;
            mousePos.y = objectPos.y - mousePos.y;
            // Example: mouse straight below the target gives a vector of (0, +), so the angle is
            // 90 and the arrow points up.
            angle = Mathf.Atan2(mousePos.y, mousePos.x) * Mathf.Rad2Deg;
            transform.SetScaleXToPositive();

            // A parent mirrored by X scale -1 would flip the child, so 180 degrees is subtracted
            // to compensate.
            if (transform.parent.transform.localScale.x == -1)
            {
                transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, angle - 180));
                transform.position = transform.parent.transform.position - new Vector3(0.04f, 0.35f, 0) + Quaternion.Euler(new Vector3(0f, 0f, angle)) * Vector3.right;
            }
            else
            {
                transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, angle));

                transform.position = transform.parent.transform.position - new Vector3(0.04f, 0.35f, 0) + transform.rotation * Vector3.right;
            }
        }
    }
}
