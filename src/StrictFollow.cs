/*
 * Keeps this object on the camera. With soundManager set, it copies the camera position; otherwise
 * it follows the camera at z 0, shifted down by motionDown. While MoveLava.Instance.canMove is
 * true, the player is off the floor and input isn't held, motionDown falls. Each time it passes
 * lowLevel, the rain and thunder are destroyed and a new FONDO child sprite is placed 13 units
 * above the camera.
 */
using UnityEngine;

public class StrictFollow : MonoBehaviour
{
    private float motionDown = 0;
    private float lowLevel = -44.0f;
    public bool soundManager;

    public Sprite lastSprite;
    public GameObject rain;
    public GameObject thunder;

    private void Start()
    {
    }

    private void Update()
    {
        if (soundManager)
        {
            transform.position = Camera.main.transform.position;
            return;
        }

        transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y + motionDown, 0f);

        if (MoveLava.Instance.canMove && !PlayerCollisions.Instance.isOnFloor && !GameManager.playerMovement.IsMouseHolded)
        {
            // Falls 0.005 per frame: from 0, the first threshold of -44 is reached after 8800
            // frames, and lowLevel then moves on to -57, -70 and so on.
            motionDown -= 0.005f;

            if (motionDown <= lowLevel)
            {
                if (rain != null)
                    Destroy(rain);

                if (thunder != null)
                    Destroy(thunder);

                lowLevel -= 13;
                GameObject background = new GameObject("FONDO");
                background.transform.parent = this.gameObject.transform;
                background.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 0) + Vector3.up * 13f;
                background.transform.localScale = new Vector3(1, 1, 1);
                background.AddComponent<SpriteRenderer>().sprite = lastSprite;
                background.GetComponent<SpriteRenderer>().sortingLayerName = "BackGround";
                background.AddComponent<BackgroundManager>();
            }
        }
    }
}
