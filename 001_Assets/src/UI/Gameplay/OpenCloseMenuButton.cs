using UnityEngine;
using UnityEngine.UI;

public class OpenCloseMenuButton : MonoBehaviour
{

	[SerializeField]
    private GameObject button;

    public void ShowButton()
    {
        button.gameObject.SetActive(true);
    }

    public void HideButton()
    {
        button.gameObject.SetActive(false);
    }
}
