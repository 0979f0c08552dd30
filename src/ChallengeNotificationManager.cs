/*
 * Shows queued challenge messages one at a time on GameManager.Instance.challengesBanner.
 * AddNotificatonToQueue enqueues a text and starts ShowNotifications only when no run is active.
 * ShowNotifications sets each text, shows the banner for showTime seconds, hides it, and repeats
 * until the queue is empty. DeactivateNotificationAnimation stops that loop at once and drops what
 * is still queued.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeNotificationManager : MonoBehaviour
{
    public static ChallengeNotificationManager instance;

    public Text notificationText;
    public string newRecordText;
    public float showTime = 3f;

    private Queue<string> notifications = new Queue<string>();
    private bool showing;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Type 1 is a completed challenge with its description, type 2 a new altitude record.
    /// </summary>
    public void AddNotificatonToQueue(string description, int type)
    {
        // Any type other than 2, not just 1, enqueues the description.
        notifications.Enqueue(type == 2 ? newRecordText : description);

        if (!showing)
        {
            StartCoroutine(ShowNotifications());
        }
    }

    private IEnumerator ShowNotifications()
    {
        showing = true;

        while (notifications.Count > 0)
        {
            notificationText.text = notifications.Dequeue();
            GameManager.Instance.challengesBanner.SetActive(true);
            yield return new WaitForSeconds(showTime);
            GameManager.Instance.challengesBanner.SetActive(false);
        }

        showing = false;
    }

    public void DeactivateNotificationAnimation()
    {
        StopAllCoroutines();
        notifications.Clear();
        // StopAllCoroutines skips the reset at the end of ShowNotifications, so without this line
        // the next AddNotificatonToQueue would never start a run.
        showing = false;
        GameManager.Instance.challengesBanner.SetActive(false);
    }
}
