/*
 * Holds a reference to a BoulderLane, assigned in the Inspector.
 */
using UnityEngine;

public class BoulderTriggerSide : MonoBehaviour
{
    public BoulderLane lane;
}
