/*
 * Moves a platform back and forth between its spawn point and an offset from it. Start turns the
 * offset into a world point and rescales speed. Update lerps along the path and reverses at each
 * end.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour {

	public float speed = 1f;
	public Vector3 endPosition = Vector3.zero;
	
	private Vector3 startPosition = Vector3.zero;
	private float timer = 0f;
	private bool outgoing = true;
	
	void Start ()
	{
		startPosition = gameObject.transform.position;
		endPosition = endPosition + startPosition;
		
		float distance = Vector3.Distance(startPosition, endPosition);
		if (distance != 0){
			// Speed 3 over a distance of 6 becomes 0.5 of the path per second, which is still 3
			// units per second.
			speed = speed / distance;
		}
	}

	void Update ()
	{
		timer += Time.deltaTime * speed;
		
		if (outgoing){
			transform.position = Vector3.Lerp(startPosition, endPosition, timer);
			if (timer > 1){
				outgoing = false;
				timer = 0f;
			}
		}
		else{
			transform.position = Vector3.Lerp(endPosition, startPosition, timer);
			if (timer > 1){
				outgoing = true;
				timer = 0f;
			}
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		// endPosition is an offset until Start makes it a world point.
		Gizmos.DrawLine(transform.position, Application.isPlaying ? endPosition : transform.position + endPosition);
	}
}
