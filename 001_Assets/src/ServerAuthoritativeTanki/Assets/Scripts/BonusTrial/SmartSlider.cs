using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Drag callbacks only set a flag; while it is set, FixedUpdate stops pulling the handle to an end.
/// </summary>
[RequireComponent(typeof(Slider))]
public class SmartSlider : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

    //The image on the handle, used to change the fill color of the image
    [SerializeField] Image handleImage;

    //The "Text" child of the handle, used to update the text of the handle.
    [SerializeField] Text handleText;

    Text onText;
    Text offText;

    //Colors the handle can have differen values of, between 0 and 1;
    [SerializeField] List<Sprite> handleColors;

    //Reference to the Slider component
    Slider slider;

	//Holds wether the handle is being dragged
	bool isDragged;

    /// <summary>
    /// This is the share of maxValue moved per fixed step. With maxValue 1 and speed 0.01, a full
    /// travel takes 100 steps.
    /// </summary>
    [Range (0.01f, 0.1f)]
    public float speed = 0.01f;

    // ----- ---- ----- ---- ----- ---- ----- ---- ----- //

    void Awake()
    {
        // The labels come from siblings named "On" and "Off" under the parent, and Awake throws if
        // either is missing.
        onText = transform.parent.Find("On").GetComponent<Text>();
        offText = transform.parent.Find("Off").GetComponent<Text>();
        slider = GetComponent<Slider>();
        isDragged = false;
    }

    // ----- ---- ----- ---- ----- ---- ----- ---- ----- //

	void FixedUpdate ()
    {

        //Move the slider handle towards the nearest end
        if (!isDragged)
            slider.value = Mathf.MoveTowards(slider.value, slider.value < slider.maxValue * 0.5f ? slider.minValue : slider.maxValue, slider.maxValue * speed);
        
        //Update text and image colors
        if (slider.value < 0.5)
        {
            // The label and sprite switch at a fixed 0.5, so handleColors needs at least two
            // entries: index 1 for off, 0 for on.
            handleText.text = offText.text;
            handleImage.sprite = handleColors[1];
        }
        else
        {
            handleText.text = onText.text;
            handleImage.sprite = handleColors[0];
        }
    }

	public void OnEndDrag(PointerEventData eventData)
	{
		isDragged = false;
	}
	public void OnBeginDrag(PointerEventData eventData)
	{
		isDragged = true;
	}

	/// <summary>
	/// Unity sends begin and end drag events only to objects that also implement IDragHandler, so
	/// this stays even though it is empty.
	/// </summary>
	public void OnDrag (PointerEventData eventData)
	{
		
	}
}
