/*
 * Runs a callback after a delay, once or repeatedly, by scheduling RunEvent with Unity's Invoke on
 * a GameObject that GetETimer creates under a shared "Timers" object. StartTimer begins the
 * schedule and StopTimer cancels it. After a one-shot fires, isRunning stays true, so StartTimer
 * does nothing until StopTimer is called.
 */
using UnityEngine;
using System;

public class ETimer : MonoBehaviour
{
    private float startTime;

    private bool isRunning;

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
            if (isRunning)
                return (Time.time - startTime);
            else
                return 0;
        }
    }    
    
    public static ETimer GetETimer(float delaySec,bool isOneShot, Action eventHandler)
    {
        // The container is looked up by name on every call, so timers made here share one parent
        // object.
        GameObject timerContainer = GameObject.Find("Timers");

        if(timerContainer == null)
        {
            timerContainer = new GameObject("Timers");
        }

        GameObject timerObject = new GameObject("Timer");
        ETimer timer = timerObject.AddComponent<ETimer>();
        timerObject.transform.parent = timerContainer.transform;
        timer.delay = delaySec;
        timer.isOneShot = isOneShot;
        timer.eventHandlers += eventHandler;
        return timer;
    }

    public static ETimer GetETimer(float delaySec, Action eventHandler)
    {
        return GetETimer(delaySec, false, eventHandler);
    }

    public void StartTimer()
    {
        if (!isRunning)
        {
            if (!isOneShot)
            {
                // In repeating mode the first call comes after delay and then every delay seconds.
                // RunEvent resets startTime, so CurrentTime counts from the last call.
                InvokeRepeating("RunEvent", delay, delay);
            }
            else
            {
                Invoke("RunEvent", delay);
            }
            isRunning = true;
            startTime = Time.time;
        }
    }

    public void StopTimer()
    {
        CancelInvoke("RunEvent");
        isRunning = false;
    }

    private void RunEvent()
    {
        eventHandlers();
        startTime = Time.time;
    }
}
