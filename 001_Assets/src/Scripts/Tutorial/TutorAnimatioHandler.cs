/*
 * Fires the configured Animator trigger once at Start; an empty name fires nothing.
 */
using UnityEngine;

public class TutorAnimatioHandler : MonoBehaviour {
    [SerializeField]
    private string animationType = string.Empty;
    private void Start () {
        if (animationType != string.Empty)
            gameObject.GetComponent<Animator>().SetTrigger(animationType);
	}
}
