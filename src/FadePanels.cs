/*
 * Fades the alpha of every UIWidget under rootPanelGO in or out on unscaled real time. FadePanel
 * starts a fade: it activates the root, can refresh the widget list and sets the start time. It
 * then either applies the end state at once or sets the start alpha and lets Update step the fade.
 * A finished fade raises EvntFadeInFinished or EvntFadeOutFinished, and a fade-out can deactivate
 * the root. The widget list must be collected before FadePanel runs: through autoStart,
 * elementsNotChange false or GetAllElementsPanel.
 */
using System;
using UnityEngine;

public class FadePanels : MonoBehaviour
{
    public event Action EvntFadeInFinished;
    public event Action EvntFadeOutFinished;

    public GameObject rootPanelGO;
    public bool isFadeIn;
    public bool hideOnFinish;
    public bool autoStart;
    public bool autoFadeOnAwake;
    public bool fadeInstant;
    public float delay = 1f;
    public float duration = 1f;
    /// <summary>
    /// When false, every FadePanel call collects the widgets again, so children added since are
    /// faded too.
    /// </summary>
    public bool elementsNotChange = true;

    /// <summary>
    /// Stores the Awake value of duration, which each finished or newly set fade writes back to
    /// duration.
    /// </summary>
    private float initialDuration;
    private bool isActive;
    private float startTime;
    private UIWidget[] mWidgets;
    private float alpha;
    private bool isVisible = true;

    public float GetAlpha()
    {
        return alpha;
    }

    public bool GetIsActive()
    {
        return isActive;
    }

    public bool ReturnIsGOActive()
    {
        return rootPanelGO.activeSelf;
    }

    public bool IsVisible()
    {
        return isVisible;
    }

    private void Awake()
    {
        initialDuration = duration;

        // Collecting here lets an automatic fade started in Start find the widgets.
        if (autoStart)
        {
            GetAllElementsPanel();
        }
    }

    private void Start()
    {
        if (autoFadeOnAwake)
        {
            FadePanel(isFadeIn);
        }
        else
        {
            // With no automatic fade, alpha reports fully visible and the widgets are left as they
            // are.
            alpha = 1;
        }
    }

    private void OnDestroy()
    {
        if (mWidgets != null)
        {
            Array.Clear(mWidgets, 0, mWidgets.Length);
        }
        rootPanelGO = null;
    }

    public void GetAllElementsPanel()
    {
        // GetComponentsInChildren skips inactive children by default, which is why FadePanel
        // activates the root before collecting.
        mWidgets = rootPanelGO.GetComponentsInChildren<UIWidget>();
    }

    public void ClearPreviousElementsPanel()
    {
        if (mWidgets != null)
        {
            Array.Clear(mWidgets, 0, mWidgets.Length);
        }
    }

    public void FadePanel(bool fadein)    
    {
        isFadeIn = fadein;

        if (rootPanelGO.activeSelf == false)
        {
            rootPanelGO.SetActive(true);
            if (elementsNotChange == false)
            {
                ClearPreviousElementsPanel();
                GetAllElementsPanel();
            }
        }
        else
        {
            if (elementsNotChange == false)
            {
                ClearPreviousElementsPanel();
                GetAllElementsPanel();
            }
        }

        // A delay puts startTime in the future; the elapsed time is negative until then and
        // Clamp01 holds alpha at its start value. With delay 1 and duration 2, a fade-in is at 0.5
        // two seconds after the call.
        startTime = Time.realtimeSinceStartup + delay;

        // The instant path ignores delay and raises the finished event before the widgets' alpha
        // is written.
        if(fadeInstant)
        {
            FadeInstant();
        }
        else
        {
            SetValuesToFade();

            isActive = true;
        }
    }

    // Update runs every frame whatever Time.timeScale is, so fades go on while the game is paused.
    private void Update()
    {
        if (isActive)
        {
            UpdateFadeInOut();
        }
    }

    private void SetValuesToFade()
    {
        // Starting a fade always snaps the widgets to the start value, so reversing a fade midway
        // jumps rather than continuing from the current alpha.
        if (!isFadeIn)
        {
            for (int i = 0; i < mWidgets.Length; i++)
            {
                UIWidget w = mWidgets[i];
                Color c = w.color;
                c.a = 1;
                w.color = c;    
            }
            duration = initialDuration;
            alpha = 1;
        }
        else
        {
            for (int i = 0; i < mWidgets.Length; i++)
            {
                UIWidget w = mWidgets[i];
                Color c = w.color;
                c.a = 0;
                w.color = c;
            }
            duration = initialDuration;
            alpha = 0;
        }       
    }

    private void FadeInstant()
    {
        if (isFadeIn)
        {
            if (EvntFadeInFinished != null)
            {
                EvntFadeInFinished();
            }

            for (int i = 0; i < mWidgets.Length; i++)
            {
                UIWidget w = mWidgets[i];
                Color c = w.color;
                c.a = 1;
                w.color = c;
            }

            duration = initialDuration;

            alpha = 1;
            isVisible = true;
        }
        else
        {
            if (EvntFadeOutFinished != null)
            {
                EvntFadeOutFinished();
            }

            for (int i = 0; i < mWidgets.Length; i++)
            {
                UIWidget w = mWidgets[i];
                Color c = w.color;
                c.a = 0;
                w.color = c;
            }

            duration = initialDuration;
            alpha = 0;
            isVisible = false;

            // With hideOnFinish false this keeps the root active.
            rootPanelGO.SetActive(!hideOnFinish);
        }
    }

    private void UpdateFadeInOut()
    {
        if (!isFadeIn)
        {
            if (isActive)
            {
                // A duration of zero or less gives alpha 0 at once, so the fade ends on the first
                // Update after the call.
                alpha = duration > 0 ? 1.0f - Mathf.Clamp01((Time.realtimeSinceStartup - startTime) / duration) : 0f;
               
                if (alpha > 0)
                {
                    UpdateAlpha();

                }
                else if (alpha <= 0)
                {
                    alpha = 0;
                    UpdateAlpha();
                    isActive = false;
                    duration = initialDuration;
                    isVisible = false;
                    // The root is deactivated only on a completed fade-out with hideOnFinish set;
                    // a fade-in never deactivates it.
                    rootPanelGO.SetActive(!hideOnFinish);

                    if (EvntFadeOutFinished != null)
                    {
                        EvntFadeOutFinished();
                    }

                    return;
                }
            }
        }
        else
        {
            if (isActive)
            {
                // Mirrors the fade-out: a duration of zero or less gives alpha 1 at once.
                alpha = duration > 0 ? 0f + Mathf.Clamp01((Time.realtimeSinceStartup - startTime) / duration) : 1f;

                if (alpha < 1)
                {
                    UpdateAlpha();

                }
                else if (alpha >= 1)
                {
                    alpha = 1;
                    UpdateAlpha();
                    isActive = false;
                    isVisible = true;
                    duration = initialDuration;

                    if (EvntFadeInFinished != null)
                    {
                        EvntFadeInFinished();
                    }
                }
            }
        }
    }

    private void UpdateAlpha()
    {
        // Only the alpha channel changes; each widget keeps its own RGB.
        for (int i = 0; i < mWidgets.Length; i++)
        {
            UIWidget w = mWidgets[i];
            Color c = w.color;
            c.a = alpha;
            w.color = c;
        }
    }
}
