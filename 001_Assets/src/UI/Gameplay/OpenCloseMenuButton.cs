/*
 * Exposes methods that show or hide the assigned button object.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenCloseMenuButton : MonoBehaviour
{

	[SerializeField]
    private GameObject button;

    public void ShowButton()
    {
        button.SetActive(true);
    }

    public void HideButton()
    {
        button.SetActive(false);
    }
}
