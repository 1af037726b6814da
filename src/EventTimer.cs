/*
 * Plain timer object with no Unity callbacks. Its owner must call Update every frame, and Start,
 * Stop and Pause only switch whether Update counts time.
 */
using UnityEngine;
using System;

public class EventTimer
{
    private float time;

    private bool isRunning;
    private bool isSpent;

    public float delay;

    public bool isOneShot;

    public event Action eventHandlers;

    public bool IsRunning
    {
        get
        {
            return isRunning;
        }
    }

    public float CurrentTime
    {
        get
        {
            return time;
        }
    }    

    public EventTimer(float delaySec,bool isOneShot, Action eventHandler)
    {
        delay = delaySec;
        this.isOneShot = isOneShot;
        eventHandlers += eventHandler;
    }

    public EventTimer(float delaySec, Action eventHandler) : this(delaySec, false, eventHandler) { }

    public void Update()
    {
        if (isRunning)
        {
            // The check runs before this frame's time is added, so it fires on the first Update
            // where the total has reached delay. After firing, time restarts from 0 plus this
            // frame's delta. A one-shot then ignores Start until ResetOneShot.
            if (time >= delay)
            {
                if (eventHandlers != null)
                {
                    eventHandlers();
                }

                if (isOneShot)
                {
                    isSpent = true;
                    isRunning = false;
                }

                time = 0;
            }

            time += Time.deltaTime;
        }
    }

    public void Start()
    {
        if (!isSpent)
        {
            isRunning = true;
        }
    }

    public void Stop()
    {
        isRunning = false;
        time = 0;

    }

    /// <summary>
    /// Unlike Stop, time is kept, so a later Start resumes the count.
    /// </summary>
    public void Pause()
    {
        isRunning = false;
    }

    public void ResetOneShot()
    {
        isSpent = false;
        time = 0;
    }

    public void ClearEvents()
    {
        eventHandlers = null;
    }
}
