using UnityEngine;

public class KillZController : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	/// <summary>
	/// Only logs whatever enters the trigger. Nothing is damaged here.
	/// </summary>
	void OnTriggerEnter2D(Collider2D collision)
	{
		Debug.Log(collision.name);
		Debug.Log("HELLO");
	}

}
