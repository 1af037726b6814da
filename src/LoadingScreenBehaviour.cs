/*
 * Drives a two-door loading screen that survives scene loads. StartLoadScreen shows its camera,
 * slides the halves together, turns the lock and then calls the given callback. Update plays the
 * reverse opening and then hides the camera whenever no level is loading and isLoading is false.
 * Because isLoading starts false, the doors open once after start, and again only after isLoading
 * is set back to false.
 */
using UnityEngine;
using System.Collections;

public class LoadingScreenBehaviour : MonoBehaviour
{
    GameObject myCamera;

    float doorTime = 0.8f;
    float lockTime = 0.27f;

    public GameObject upperHalf;
    public GameObject lowerHalf;
    public GameObject lockSprite;

    Vector2 startPosUpper = new Vector2(0, 7);
    Vector2 startPosLower = new Vector2(0, -7);
    Vector2 endPos = new Vector2(0, 0);

    public AudioClip closeSound;
    public AudioClip openSound;

    public AudioClip lockSound;

    internal bool isLoading;

    float threshold = 0.5f;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        // The child must be named "Loadtk2dCamera"; it is the only thing that HideChildren and
        // ShowChildren toggle.
        myCamera = transform.FindChild("Loadtk2dCamera").gameObject;
        
    }

    void Update()
    {
        if (!Application.isLoadingLevel)
        {
            if (isLoading == false)
            {
                ShowChildren();

                if (openSound)
                {
                    Invoke("PlayOpenSound", 0.01f);
                }

                StartCoroutine(SmoothOpen());

                isLoading = true;
            }
        }

    }

    void HideChildren()
    {
        myCamera.SetActive(false);
    }

    void ShowChildren()
    {
        myCamera.SetActive(true);
    }

    public void StartLoadScreen(System.Action animationEnd)
    {
        // Setting isLoading first keeps Update from starting an opening while the doors close.
        isLoading = true;
        ShowChildren();
        if (closeSound)
        {
            Invoke("PlayCloseSound", 0.01f);
        }
        StartCoroutine(SmoothClose(animationEnd));
    }

    IEnumerator SmoothClose(System.Action animationEnd)
    {
        lockSprite.transform.rotation = Quaternion.Euler(0, 0, 90);

        float t = 0f;
        while (t <= 1.0)
        {
            // Progress runs at normal speed for the first half and three times faster after that.
            // With doorTime 0.8, the doors close in about 0.4 + 0.13 = 0.53 seconds.
            if(t < threshold)
            {
                t += Time.deltaTime / doorTime;
            }
            else
            {
                t += Time.deltaTime / doorTime * 3;
            }
            // SmoothStep clamps t to 1, so the last frame, where t passes 1, lands both halves
            // exactly on endPos.
            upperHalf.transform.localPosition = Vector2.Lerp(startPosUpper, endPos, Mathf.SmoothStep(0f, 1f, t));
            lowerHalf.transform.localPosition = Vector2.Lerp(startPosLower, endPos, Mathf.SmoothStep(0f, 1f, t));
            yield return null;
        }

        t = 0;

        Invoke("PlayLockSound", 0.01f);
        while (t <= 1.0)
        {
            t += Time.deltaTime / lockTime;
            float angle = Mathf.SmoothStep(90, 0, t);

            lockSprite.transform.rotation = Quaternion.Euler(0, 0, angle);
            yield return null;
        }

        // Called only after both the door slide and the lock turn from 90 to 0 have finished.
        animationEnd();
    }

    void PlayOpenSound()
    {
        MessageSystem.Broadcast("PlaySound",openSound, 1.0f, 1.0f);
    }

    void PlayCloseSound()
    {
        MessageSystem.Broadcast("PlaySound", closeSound, 1.0f, 1.0f);
    }

    void PlayLockSound()
    {
        MessageSystem.Broadcast("PlaySound", lockSound, 1.0f, 1.0f);    
    }

    IEnumerator SmoothOpen()
    {
        yield return new WaitForSeconds(0.1f);

        float t = 0f;

        Invoke("PlayLockSound", 0.01f);
        
        // Opening reverses the order. The lock turns from 0 to −90 over lockTime, then the doors
        // slide apart over doorTime at unchanged speed before the camera is hidden.
        while (t <= 1.0)
        {
            t += Time.deltaTime / lockTime;
            float angle = Mathf.SmoothStep(0, -90, t);

            lockSprite.transform.rotation = Quaternion.Euler(0, 0, angle);
            yield return null;
        }        
        
        t = 0f;        
        
        while (t <= 1.0)
        {
            t += Time.deltaTime / doorTime;
            upperHalf.transform.localPosition = Vector2.Lerp(endPos, startPosUpper, Mathf.SmoothStep(0f, 1f, t));
            lowerHalf.transform.localPosition = Vector2.Lerp(endPos, startPosLower, Mathf.SmoothStep(0f, 1f, t));
            yield return null;
        }
        
        HideChildren();
    }
}
