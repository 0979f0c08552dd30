/*
 * Spends stored active abilities and runs the lift used when reviving. A use lowers the count in
 * PlayerData, records it with ChallengesCounter, then either starts a timed magnet or pushes the
 * player up. UseMinBoost zeroes the player's velocity and pushes up. It also starts one watcher,
 * which ends the revive and allows dragging again once the player's collider is clear of the lava.
 */
using System.Collections;
using UnityEngine;

public class ActiveAbilities : MonoBehaviour
{
    public float magnetTime = 10f;
    public float boostForce = 1200f;
    public float minBoostForce = 1000f;

    // A magnet taken while another runs must not be cut short when the first one ends.
    private int magnetsRunning;
    private bool waitingToLeaveLava;

    public void UseActiveAbility(string name)
    {
        ActiveType type = StringExtensions.AttributeTextToEnum<ActiveType>(name);

        // With a count of 0 nothing happens, and no use is recorded.
        if (PlayerData.Instance.activeQuantity[type] > 0)
        {
            PlayerData.Instance.activeQuantity[type]--;
            ChallengesCounter.Instance.AddUse(name);

            switch (type)
            {
                case ActiveType.Magnet:
                    StartCoroutine(MagnetTime());
                    break;
                case ActiveType.Boost:
                    PlayerData.Instance.saveFile.boostUses++;
                    GameManager.playerMovement.PushPlayer(Vector2.up * boostForce, false);
                    break;
            }
        }
    }

    private IEnumerator MagnetTime()
    {
        magnetsRunning++;
        GameManager.Instance.MagnetActivated = true;

        yield return new WaitForSeconds(magnetTime);

        magnetsRunning--;
        // Two magnets taken at t = 0 and t = 4, each lasting 10, raise the count to 2. At t = 10
        // it drops to 1 and the magnet stays on. At t = 14 it reaches 0 and the magnet turns off.
        if (magnetsRunning == 0)
        {
            GameManager.Instance.MagnetActivated = false;
        }
    }

    /// <summary>
    /// Revive boost: called once by GameManager.RevivePlayer, and every frame by PlayerMovement while
    /// an extra-life player is under the lava.
    /// </summary>
    public void UseMinBoost()
    {
        GameManager.playerMovement.MakeVelocityZero();
        GameManager.playerMovement.PushPlayer(Vector2.up * minBoostForce, false);

        // The flag keeps repeated per-frame calls from starting more than one watcher.
        if (!waitingToLeaveLava)
        {
            StartCoroutine(WaitToLeaveLava());
        }
    }

    private IEnumerator WaitToLeaveLava()
    {
        waitingToLeaveLava = true;
        CircleCollider2D circleCollider = GetComponent<CircleCollider2D>();

        // The collider's bottom (centre minus extents) is compared to the lava transform's y,
        // which is the lava box's top edge. The loop waits a frame at a time while the bottom is
        // at or below it.
        while (circleCollider.bounds.center.y - circleCollider.bounds.extents.y <= MoveLava.Instance.transform.position.y)
        {
            yield return null;
        }

        GameManager.playerMovement.ResDone();
        GameManager.playerMovement.SetDragability(true);
        waitingToLeaveLava = false;
    }
}
