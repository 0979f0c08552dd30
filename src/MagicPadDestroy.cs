/*
 * Exposes a public Destroy method that removes this component's GameObject.
 */
using UnityEngine;

public class MagicPadDestroy : MonoBehaviour
{
    public void Destroy()
    {
        Object.Destroy(gameObject);
    }
}
