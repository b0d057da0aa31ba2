/*
 * Singleton that drives the tutorial. Once the local player exists, it registers named step
 * actions, switches input to tutorial mode, moves the tutorial UI under the in-game UI and hides
 * the normal UI. Trigger zones call ActivateEvent with a step name; it shows that step's screen,
 * stops the character, runs any registered action and reports progress. Clear resumes running and
 * locks all swipes again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : Singleton<TutorialManager>
{
    private Dictionary<string, System.Action> tutorialEvents = new Dictionary<string, System.Action>();
    /// <summary>
    /// Incremented before OnTutorStepPassed is raised, so the first step reports 2.
    /// </summary>
    private int currentEventId = 1;

    /// <summary>
    /// Unlocked one by one by the step actions and reset by Clear.
    /// </summary>
    public bool swipeLeftAllowed = false;
    public bool swipeRightAllowed = false;
    public bool swipeDownAllowed = false;
    public bool swipeUpAllowed = false;

    public System.Action OnTutorStarted;
    public System.Action OnTutorEnded;
    public System.Action<string, int> OnTutorStepPassed;

    [SerializeField]
    private GameObject tutorialUIObject;
    private TutorialUIController tutorialUI;

    private IEnumerator Start()
    {
        while (NetworkingBase.Instance == null)
            yield return null;

        while (NetworkingBase.Instance.me == null)
            yield return null;

        InitEvents();
        InputController.EnableTutorialInput();
        tutorialUIObject.transform.SetParent(IngameUIManager.Instance.GetComponent<Transform>());
        tutorialUIObject.GetComponent<RectTransform>().localPosition = Vector2.zero;
        tutorialUIObject.GetComponent<RectTransform>().localScale = Vector2.one;
        tutorialUI = tutorialUIObject.GetComponent<TutorialUIController>();
        IngameUIManager.Instance.DisableInGameUI();

        NetworkingBase.Instance.me.transform.Find("Info").gameObject.SetActive(false);
    }

    private void InitEvents()
    {
        // Invoked directly, so OnTutorStarted needs a subscriber by the time the local player
        // exists.
        OnTutorStarted();
        // Keys are the step names used by trigger zones; names not listed here, such as Sprint,
        // only show their screen.
        tutorialEvents.Add("SecondJump", () =>
        {
            NetworkingBase.Instance.me.GetComponent<Character>().enabled = false;
        }
        );

        tutorialEvents.Add("Slide", () =>
        {
            swipeDownAllowed = true;
        }
            );

        tutorialEvents.Add("SwipeLeft", () =>
        {
            swipeLeftAllowed = true;
        }
            );
        tutorialEvents.Add("SwipeRight", () =>
        {
            swipeRightAllowed = true;
        }
            );
        // Marks the tutorial as done in PlayerInfoKeeper and raises OnTutorEnded.
        tutorialEvents.Add("TutorialFinalMenu", () =>
        {
            IngameUIManager.Instance.DisableUserProgressMapUI();
            PlayerInfoKeeper.tutorial = true;
            OnTutorEnded();
        }
            );
        
    }

    /// <summary>
    /// tutorialUI is assigned at the end of Start, so this method relies on Start having finished.
    /// </summary>
    public void ActivateEvent(string eventName)
    {
        tutorialUI.ShowScreen(eventName);
        NetworkingBase.Instance.me.GetComponent<Character>().StopRunning();
        System.Action action;
        if (tutorialEvents.TryGetValue(eventName, out action))
            action();
        currentEventId++;
        OnTutorStepPassed(eventName, currentEventId);
    }

    public void Clear()
    {
        // Restarts running, re-enables the Character that SecondJump disabled, and locks every
        // swipe again.
        NetworkingBase.Instance.me.GetComponent<Character>().StartRunning();
        NetworkingBase.Instance.me.GetComponent<Character>().enabled = true;
        swipeLeftAllowed = false;
        swipeRightAllowed = false;
        swipeDownAllowed = false;
        swipeUpAllowed = false;
    }

}
