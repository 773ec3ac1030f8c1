/*
 * Runs an armed enemy. Each frame it measures its distance to the player, dies once Health reaches
 * zero and faces its current waypoint while walking. When the player is within Range, it turns
 * toward them and spawns a muzzle flash every second. Half a second after the sighting, it marks
 * every object tagged Enemy that has an EnemyAI as having spotted the player. Trigger contacts
 * advance the waypoint index in a loop or stop the walk at a destination. A vehicle hit zeroes
 * Health, so the next Update runs the death path.
 */
using UnityEngine;
using System.Collections;

public class EnemyAI : MonoBehaviour {
	
	[Header("Player Info")] 
	public GameObject Player;
	private Transform Player_T;

	public GameObject MuzzleFlash;
	public Transform MuzzleParent;
	public AudioClip ShootSound;
	
	[Header("Enemy Info")]
	public float Distance;
	public float Health;
	public float Damage;
	public float Range;
	
	
	private Animator EnemyAnimator;
	public Animator BloodHit;
	public bool isWalking;
	public Transform[] Waypoint;
	public Transform Current;
	
	private bool isDead;
	public bool Spotted;
	private bool walkHit , isShooting;
	/// <summary>
	/// Index into Waypoint. Update reads Waypoint[count] every frame, so Waypoint must not be
	/// empty.
	/// </summary>
	public int count;
	
	void Awake () 
	{
		Player_T = Player.transform;
		EnemyAnimator =  gameObject.GetComponent<Animator>();
	}

	void Start () 
	{
		if(isWalking)
		{
			EnemyAnimator.SetBool("isRunning", true);
		}
	
	}

	void Update () 
	{
		Distance = Vector3.Distance (Player_T.position, transform.position);
		
		// isDead makes the death steps run once. Destroy(this) takes effect at the end of the
		// frame, so the rest of this Update still runs one last time.
		if ( Health <= 0 && !isDead )
		{
			EnemyAnimator.SetTrigger("isDead");
			isDead = true;
			Destroy(gameObject.GetComponent<Rigidbody>());
			Destroy (gameObject.GetComponent<CapsuleCollider>());
			Destroy (this);
		}
		if(isWalking)
		{
			EnemyAnimator.SetBool("isRunning",true);

		}
		if((isWalking) && !walkHit)
		{
			Debug.Log("False");
			transform.LookAt (Waypoint[count].position);
		}

		//****AI NAVICATION CODE*****////
		
		if (!isDead) 
		{
			// A Distance exactly equal to Range matches neither branch and leaves Spotted as it
			// was.
			if(Distance > Range)
			{
				Spotted = false;
				EnemyAnimator.SetBool("inRange", false);
				// Stops every coroutine on this script, including the firing loop and any pending
				// alert. Clearing isShooting lets a new loop start on the next sighting.
				StopAllCoroutines();
				isShooting = false;
				 Debug.Log("coooo");

			}
			else if(Distance < Range)
			{
				Spotted = true;
				Debug.Log("No COOO");
			}
			
			if(Spotted){
				Debug.Log("Chalo");

				transform.LookAt (Player_T.position);
				EnemyAnimator.SetBool("inRange", true);

				// GenerateMuzzle sets isShooting in its first step, which runs at once inside
				// StartCoroutine. Later frames therefore skip starting duplicate loops.
				if(!isShooting)
				{
				StartCoroutine(GenerateMuzzle());
				StartCoroutine(AwareEnemies());
				}
			}
		}
		Current = Waypoint[count];
		
		
	}
	
	
	void OnTriggerEnter(Collider col)
	{
		if(col.gameObject.tag == "Destination")
		{
			isWalking = false;
			EnemyAnimator.SetBool("isWalk",false);
			EnemyAnimator.SetBool("isRunning",false);
			Debug.Log("Pohacnh gya");
		}
		else if(col.gameObject.tag == "Waypoint")
		{
			// Wraps the index to loop the route. With three waypoints, count goes 0, 1, 2, 0.
			if(count == Waypoint.Length - 1)
			{
				count = 0;
			}
			else
			{
				count = count + 1;
			}
		}
	}
	
	void OnCollisionEnter(Collision col)
	{
		if(col.gameObject.tag == "Vehicle")
		{
			EnemyAnimator.SetBool("isHit", true);
			// Zero health makes the next Update play the death trigger and remove this component.
			Health = 0;
			StartCoroutine(ResetTrigger());
		}
		
	}
	
	
	
	
	IEnumerator GenerateMuzzle () 
	{
		isShooting = true;
		
		// One flash per second of scaled time, until isShooting is cleared or the enemy dies.
		while(isShooting && !isDead)
		{
			Debug.Log("blaaah");
			Instantiate(MuzzleFlash, MuzzleParent.position, MuzzleParent.rotation);
			yield return new WaitForSeconds(1f);
			
		}
	}
	
	IEnumerator AwareEnemies()
	{
		yield return new WaitForSeconds(0.5f);
		
		GameObject[] Enemies = GameObject.FindGameObjectsWithTag("Enemy");
		foreach (GameObject x in Enemies) 
		{
			EnemyAI ai = x.GetComponent<EnemyAI> ();
			if (ai != null) ai.Spotted = true;
		}
		
	}
	
	IEnumerator ResetTrigger ()
	{
		yield return new WaitForSeconds(0.5f);
		EnemyAnimator.SetBool("isHit", false);
		EnemyAnimator.SetBool("isWalkHit",false);
		
		
		yield return new WaitForSeconds(1.5f);
		Spotted = true;
	}
	
	
}
