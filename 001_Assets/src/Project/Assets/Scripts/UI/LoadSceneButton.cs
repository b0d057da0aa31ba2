/*
 * Loads TargetSceneName through SceneLoader when the Button on the same object is clicked. The
 * load is either direct or a fake load driven by fakeIncrementAmount and waitTimeAfterIncrement.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadSceneButton : MonoBehaviour
{
    [SerializeField]
    private string TargetSceneName;

    [SerializeField]
    private bool isFakeLoading;

    [SerializeField]
    private float fakeIncrementAmount = 0.1f;

    [SerializeField]
    private float waitTimeAfterIncrement = 0.1f;
    
	// Use this for initialization
	void Start ()
    {
        gameObject.GetComponent<Button>().onClick.AddListener(OnClick);
	}

    private void OnClick()
    {
        if(TargetSceneName != null && !isFakeLoading)
        {
            SceneLoader.LoadScene(TargetSceneName);
        }
		else if(TargetSceneName != null && isFakeLoading)
		{
			SceneLoader.FakeLoadScene(TargetSceneName, fakeIncrementAmount, waitTimeAfterIncrement);
		}
        else
        {
            // A null scene name only logs a message.
            Debug.Log("Cant load scene with noname");
        }
    }
}
