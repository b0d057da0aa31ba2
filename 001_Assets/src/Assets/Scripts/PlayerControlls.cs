/*
 * Each physics step, moves the object only when its NetworkView is owned locally, at five units
 * per second on the horizontal and vertical input axes, and fires the animator's "ChangeColor"
 * trigger on Space.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerControlls : MonoBehaviour 
{
	private NetworkView networkView;
	private Animator animator;

	public PlayerControlls()
	{
	}

	void Start ()
	{
		this.networkView = this.GetComponent<NetworkView>();
		this.animator = this.GetComponent<Animator>();
	}

	void FixedUpdate() 
	{
		if (!networkView.IsMine)
			  return;

			transform.position += new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"))  * Time.fixedDeltaTime * 5;
			if (Input.GetKeyDown(KeyCode.Space))
				  animator.SetTrigger("ChangeColor");
	}
}
