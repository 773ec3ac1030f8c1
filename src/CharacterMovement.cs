/*
 * Makes a character wander. At spawn it picks one of four headings relative to its placed yaw.
 * Each frame it moves forward through its CharacterController. When a ray cast forward from half a
 * unit above its origin hits a collider within rayRange, it turns 90 degrees left or right at
 * random.
 */
using UnityEngine;

public class CharacterMovement : MonoBehaviour
{
	private CharacterController controller;
	private Transform myTransform;
	/// <summary>
	/// Filled by the raycast in Update, which checks only its collider.
	/// </summary>
	private RaycastHit hit;
	 
	/// <summary>
	/// Look-ahead distance for the obstacle ray, in world units. A larger value makes the character
	/// turn earlier.
	/// </summary>
	public int rayRange = 20;
	public int moveSpeed = 5;

		void Start()
		{
			controller = GetComponent<CharacterController>();
			myTransform = transform;

			// Integer Random.Range excludes the upper bound. Values 0 to 3 give equal odds of
			// turning right, turning left, turning around or keeping the placed heading.
			int RandomNum = Random.Range(0,4);
			if(RandomNum == 0)
			{
				myTransform.eulerAngles = new Vector3(0,myTransform.eulerAngles.y + 90,0);
			}
			else if(RandomNum == 1)
			{
				myTransform.eulerAngles = new Vector3(0,myTransform.eulerAngles.y - 90,0);
			}
			else if(RandomNum == 2)
			{
				myTransform.eulerAngles = new Vector3(0,myTransform.eulerAngles.y + 180,0);
			}
			else if(RandomNum == 3)
			{
				myTransform.eulerAngles = new Vector3(0,myTransform.eulerAngles.y,0);
			}
		}


		void Update()
		{
			Vector3 forward = transform.TransformDirection(Vector3.forward);
			Debug.DrawRay(transform.position + transform.up * 0.5f, forward, Color.red);
			controller.Move(forward * moveSpeed * Time.deltaTime);

			// The move happens before this check. While something stays within rayRange ahead, the
			// character turns again by 90 degrees on each frame until the ray finds clear space.
			if(Physics.Raycast(transform.position + transform.up * 0.5f, forward, out hit, rayRange) && hit.collider != null)
			{
				int random = Random.Range (0,2);
				if(random==0)
					myTransform.eulerAngles = new Vector3(0,myTransform.eulerAngles.y + 90,0);
				else
					myTransform.eulerAngles = new Vector3(0,myTransform.eulerAngles.y - 90,0);
			}
		}
}
