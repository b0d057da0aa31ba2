/*
 * Activates a direct child screen that it finds by name.
 */
using UnityEngine;

public class TutorialUIController : MonoBehaviour {

	
	public void Start ()
	{
		
	}

    public void ShowScreen(string screenName)
    {
        transform.Find(screenName).gameObject.SetActive(true);
    }
}
