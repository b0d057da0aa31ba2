/*
 * At Start, moves the assigned UI object under the in-game UI root, zeroes its local position and
 * size delta, sets unit scale, and activates it together with the second camera.
 */
using System.Collections.Generic;
using UnityEngine;
public class TutorialFinishMenu : MonoBehaviour {
    [SerializeField]
    private List<Sprite> charBakedAvatars;

    [SerializeField]
    private GameObject Object;
    public GameObject secondCamera;
    void Start () {
        Object.transform.SetParent(IngameUIManager.Instance.transform);
        Object.GetComponent<RectTransform>().localPosition = Vector2.zero;
        Object.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
        Object.GetComponent<RectTransform>().localScale = Vector2.one;
        Object.SetActive(true);
        secondCamera.SetActive(true);
    }
	
}
