/*
 * Moves an enemy back and forth between its spawn point and an offset from it, and optionally
 * fires bullets. Start turns the offset into a world point and rescales speed. Update then lerps
 * along the path with a 0-to-1 timer, flipping direction and mirroring x scale at each end, while
 * a separate countdown spawns bullets.
 */
using UnityEngine;

public class EnemyAI : MonoBehaviour
{
	private int currentHealth;
	private float timer = 0f;
	private float projectileDelayPrivate;

	public float speed = 1f;
	public Vector3 endPosition = Vector3.zero;
	public int enemyHealth = 100;

	public bool isShooter;
	public float projectileDelay = 1.5f;
	public GameObject bulletPrefab;

	private Vector3 startPosition = Vector3.zero;
	private bool outgoing = true;

	void Start ()
	{
		currentHealth = enemyHealth;
		projectileDelayPrivate = projectileDelay;
		startPosition = gameObject.transform.position;
		endPosition = endPosition + startPosition;

		float distance = Vector3.Distance(startPosition, endPosition);
		if (distance != 0){
			// Turns speed into a fraction of the path per second, so the units-per-second rate is
			// kept: speed 2 over a distance of 4 becomes 0.5, and one trip takes 2 seconds. A zero
			// distance leaves speed unchanged.
			speed = speed / distance;
		}

		// Mirrored once here and again at each turnaround, so the facing alternates with every
		// trip.
		transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
	}
	
	void Update ()
	{
		timer += Time.deltaTime * speed;

		if (outgoing){
			transform.position = Vector3.Lerp(startPosition, endPosition, timer);
			// Lerp clamps its parameter, so overshoot past 1 holds the enemy at the end point for
			// that frame before the timer restarts.
			if (timer > 1){
				transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
				outgoing = false;
				timer = 0f;
			}
		}
		else{
			transform.position = Vector3.Lerp(endPosition, startPosition, timer);
			if (timer > 1){
				transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
				outgoing = true;
				timer = 0f;
			}
		}

		if (isShooter){
			// Counts down in real frame time, not scaled by speed, so fire rate is independent of
			// movement rate.
			projectileDelayPrivate -= Time.deltaTime;

			if (projectileDelayPrivate <= 0f){
				// Each bullet spawns 0.5 units to the side the enemy is moving toward. When that is
				// toward -x it is turned 180 degrees about y so it faces that way.
				if (outgoing == (endPosition.x >= startPosition.x)){
					Vector3 newPosition = new Vector3(gameObject.transform.position.x + 0.5f, gameObject.transform.position.y, gameObject.transform.position.z);
					Instantiate(bulletPrefab, newPosition, Quaternion.identity);
				}
				else{
					Vector3 newPosition = new Vector3(gameObject.transform.position.x - 0.5f, gameObject.transform.position.y, gameObject.transform.position.z);
					Instantiate(bulletPrefab, newPosition, Quaternion.Euler(Vector3.down * 180f));
				}
				projectileDelayPrivate = projectileDelay;
			}
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		// endPosition is a world point once Start has run but still an offset in edit mode, hence
		// the two cases.
		Gizmos.DrawLine(transform.position, Application.isPlaying ? endPosition : transform.position + endPosition);
	}

	public void Damage(int damageTaken)
	{
		currentHealth -= damageTaken;

		// Negative damage raises health with no cap.
		if (currentHealth <= 0){
			Destroy(gameObject);
		}
	}
}
