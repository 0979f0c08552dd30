/*
 * Animates a results meter's height each time it is enabled: the meter grows past its target, then
 * settles back, and it can also shrink to zero. Update runs the intro, or runs the outro only when
 * no intro is in progress, and both measure from startTime.
 */
using System;
using UnityEngine;

public class ResultsMeterInOutEffect : MonoBehaviour {

    public float inTime;
    public float outTime;
    public float desiredHeight;

    private RectTransform rt;
    private Boolean needsIntro;
    private Boolean needsOutro;
    private float startTime;
    private float targetMaxHeight;
    private float timeForMaxHeight;
    private float timeForNormalHeight;
    private Boolean toMaxHeight;

	void OnEnable()
    {
        rt = GetComponent<RectTransform>();
        needsIntro = false;
        needsOutro = false;
        toMaxHeight = true;

        ActivateIntroAnimation();
	}
	
	void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (needsIntro == true)
        {
            AnimateIn();
        }
        else if (needsOutro == true)
        {
            AnimateOut();
        }
    }

    void AnimateIn()
    {
        float t;

        if(toMaxHeight == true)
        {
            t = (Time.time - startTime) / timeForMaxHeight;
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, Mathf.SmoothStep(0, targetMaxHeight, t));

            if (t >= 1f)
            {
                toMaxHeight = false;
                // Restarting the clock gives the settle phase its own progress from 0 to 1.
                startTime = Time.time;
            }
        }
        else
        {
            t = (Time.time - startTime) / timeForNormalHeight;
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, Mathf.SmoothStep(targetMaxHeight, desiredHeight, t));

            if (t >= 1f)
            {
                toMaxHeight = false;
                needsIntro = false;
            }
        }
        
    }

    void AnimateOut()
    {
        // Shrinks from desiredHeight to 0 over outTime; SmoothStep clamps t, so later frames hold
        // the height at 0.
        float t = (Time.time - startTime) / outTime;
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, Mathf.SmoothStep(desiredHeight, 0, t));

        if (t >= 1f)
        {
            needsOutro = false;
        }
    }

    void ActivateIntroAnimation()
    {
        needsIntro = true;
        // The intro overshoots to 120% of desiredHeight in 80% of inTime, then settles in the
        // remaining 20%; for example, desiredHeight 100 and inTime 1 grow to 120 over 0.8 s, then
        // ease down to 100 over 0.2 s.
        targetMaxHeight = (desiredHeight * 1.2f);
        timeForMaxHeight = (inTime * 0.8f);
        timeForNormalHeight = (inTime * 0.2f);
        startTime = Time.time;
    }

    void ActivateOutroAnimation()
    {
        needsOutro = true;
        startTime = Time.time;
    }
}
