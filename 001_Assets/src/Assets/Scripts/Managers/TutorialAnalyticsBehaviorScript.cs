/*
 * Relays TutorialManager start, end and step events to DevToDev. Each event becomes a
 * tutorial-progress call plus a named custom event. It subscribes in Start only if the singleton
 * instance exists then.
 */
using UnityEngine;

public class TutorialAnalyticsBehavior : MonoBehaviour
{
    void Start()
    {
        if (Singleton<TutorialManager>.Instance != null)
        {
            Singleton<TutorialManager>.Instance.OnTutorStarted += OnTutorStarted;
            Singleton<TutorialManager>.Instance.OnTutorEnded += OnTutorEnded;
            Singleton<TutorialManager>.Instance.OnTutorStepPassed += OnTutorStepPassed;
        }
    }

    private void OnTutorStarted()
    {
        DevToDev.Analytics.Tutorial(DevToDev.TutorialState.Start);
        DevToDev.Analytics.CustomEvent("OnTutorStarted");
    }

    private void OnTutorEnded()
    {
        DevToDev.Analytics.Tutorial(DevToDev.TutorialState.Finish);
        DevToDev.Analytics.CustomEvent("OnTutorEnded");
    }

    /// <summary>
    /// The step name travels as the custom event parameter "StepName", while stepId is reported as
    /// the numeric tutorial step.
    /// </summary>
    private void OnTutorStepPassed(string stepName, int stepId)
    {
        DevToDev.CustomEventParams eventParam = new DevToDev.CustomEventParams();
        eventParam.AddParam("StepName", stepName);
        DevToDev.Analytics.CustomEvent("OnTutorStepPassed", eventParam);

        DevToDev.Analytics.Tutorial(stepId);
    }
}
