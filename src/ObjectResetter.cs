/*
 * Places the main player at the current level's spawn point when the scene starts. Points is
 * zero-based, so level 1 uses Points[0]. Points needs at least as many entries as the highest
 * level played.
 */
using UnityEngine;

public class ObjectResetter : MonoBehaviour 
{

private GameObject Player;
[Header("Main Player")]
public GameObject Player_Main;

[Header("Spawn Points")]
public Transform[] Points;

private int Current;
// Use this for initialization
void Start () 
{
	Current = GameManager.Instance.currentLevel;
	SpawnPlayer();
}
	
void SpawnPlayer()
{
	Player = Player_Main;
	Player.transform.position = Points[Current-1].position;
	Player.transform.rotation = Points[Current-1].rotation;
}

}
