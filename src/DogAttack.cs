/*
 * Reacts when the player enters this trigger. On every level except 4 it stops the parent
 * character's movement and colliders and plays its death animation. It then sets shared
 * GameManager flags by level: a win on levels 2 and 4, and on level 3 a win or a notification
 * depending on which object was caught.
 */
using UnityEngine;

public class DogAttack : MonoBehaviour
{

	 public GameObject Criminals;
	 public GameObject Parent;

	void Start () {
		
	}
	
	void Update () {
	
	}

	void OnCollisionEnter (Collision col)
	{

	}

	void OnTriggerEnter (Collider col)
	{
		if (col.gameObject.tag == "Player") {

			//temporary death animation for Criminal
			if(GameManager.Instance.currentLevel != 4)
			{
			Parent.GetComponent<CharacterMovement>().enabled = false;
			Parent.GetComponent<CharacterController>().enabled =false;
			Parent.GetComponent<BoxCollider>().enabled = false;
			// Disabling this trigger's own collider stops it from firing again for the same catch.
			gameObject.GetComponent<BoxCollider>().enabled = false;
			Parent.GetComponent<Animator>().SetTrigger("Death");
				
			}
			if(GameManager.Instance.currentLevel == 3)
			{
				gameObject.GetComponent<bl_MiniMapItem>().DestroyItem(true);
				gameObject.GetComponent<bl_MiniMapItem>().enabled = false;
				Criminals.SetActive(true);
				
				// On level 3, only the object with this exact name ends the level. Catching any
				// other target raises a notification, which GamePlayScript shows briefly and then
				// clears.
				if(gameObject.name=="ManB Bip01")
				{
				 GameManager.Instance.gamewinStatus = true;
				}
				else
				{
				 GameManager.Instance.notification = true;
				}
			}
			else if(GameManager.Instance.currentLevel == 2)
			{
				GameManager.Instance.gamewinStatus = true;
			}
			else if(GameManager.Instance.currentLevel == 4)
			{
				GameManager.Instance.gamewinStatus  = true;
				// On level 4 the parent keeps running, and only this object's EnemyAI is switched
				// off.
				gameObject.GetComponent<EnemyAI>().enabled = false;
			}
		}
	}
}
