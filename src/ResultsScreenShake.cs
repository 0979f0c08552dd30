/*
 * Shakes a UI element sideways in a repeating four-phase cycle until told to stop, and exposes the
 * most recently started component through a static Instance. ShakeUI records the resting position
 * and starts the cycle; DisableShake stops the cycle and puts the element back.
 */
using System;
using UnityEngine;

public class ResultsScreenShake : MonoBehaviour
{
    private RectTransform rt;
    private Vector2 startingPos;
    private float startTime;
    private Boolean shakeActivated;
    private int stage;
    private float xPos;

    public float phaseDuration;
    public float shakeAmplitude;

    private static ResultsScreenShake instance;

    void Start()
    {
        // Instance is assigned only here, so it is null until a component's Start has run.
        instance = this;
        rt = GetComponent<RectTransform>();
    }

    public static ResultsScreenShake Instance {
        get { return instance; }
    }

    void OnEnable()
    {
        shakeActivated = false;
        stage = 0;
    }

    void Update() {
        if (shakeActivated == true)
        {
            Shake();
        }
    }

    void Shake()
    {
        float t = (Time.time - startTime) / phaseDuration;

        // The phases run right, back, left and back, each lasting phaseDuration, and stage 3 wraps
        // to 0; for example, amplitude 10 and duration 0.05 move x from 0 to 10 to 0 to -10 to 0
        // every 0.2 s.
        switch (stage)
        {
            case 0:
                xPos = Mathf.Lerp(startingPos.x, startingPos.x + shakeAmplitude, t);
                rt.SetLocalPosX(xPos);

                if (t >= 1f)
                {
                    startTime = Time.time;
                    stage++;
                }
                break;
            case 1:
                rt.SetLocalPosX(Mathf.Lerp(startingPos.x + shakeAmplitude, startingPos.x, t));

                if (t >= 1f)
                {
                    startTime = Time.time;
                    stage++;
                }
                break;
            case 2:
                rt.SetLocalPosX(Mathf.Lerp(startingPos.x, startingPos.x - shakeAmplitude, t));

                if (t >= 1f)
                {
                    startTime = Time.time;
                    stage++;
                }
                break;
            case 3:
                rt.SetLocalPosX(Mathf.Lerp(startingPos.x - shakeAmplitude, startingPos.x, t));

                if (t >= 1f)
                {
                    startTime = Time.time;
                    stage = 0;
                }
                break;
        }
    }

    public void ShakeUI()
    {
        startTime = Time.time;
        stage = 0;
        // The position at the moment of the call becomes the centre of the shake and the place
        // DisableShake restores.
        startingPos = rt.localPosition;
        shakeActivated = true;
    }

    public void DisableShake()
    {
        rt.localPosition = startingPos;
        shakeActivated = false;
    }
}
