/*
 * Runs a boss firing cycle and tracks its health. Each countdown of projectileDelay fires an upper
 * bullet once it drops to 0.75 and a lower one at zero. After four bullets the boss pauses for
 * bigDelay, fires one big bullet, and the cycle restarts. Damage shrinks the health bar and, on
 * death in scene 5, clears the checkpoint and loads scene 6.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class FireBoss : MonoBehaviour
{
	private int currentHealth;
	private float projectileDelayPrivate;
	private float bigDelay = 1f;

	public int enemyHealth = 500;
	public GameObject bulletPrefab;
	public GameObject bigBulletPrefab;
	public GameObject healthBar;
	public float projectileDelay = 1f;

	private int bulletCount = 0;
	private bool hasShot = false;

	// Use this for initialization
	void Start ()
	{
		currentHealth = enemyHealth;
		projectileDelayPrivate = projectileDelay;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// With the default delay of 1, bullets fire at 0.25 s, 1 s, 1.25 s and 2 s, then the big
		// bullet about 1 s later.
		if (bulletCount >= 4){
			bigDelay -= Time.deltaTime;
			if (bigDelay <= 0){
				Vector3 newPosition = new Vector3(gameObject.transform.position.x + 2f, gameObject.transform.position.y, gameObject.transform.position.z);
				Instantiate(bigBulletPrefab, newPosition, Quaternion.identity);
				bulletCount = 0;
				bigDelay = 1f;
			}
		}
		else{
			projectileDelayPrivate -= Time.deltaTime;
		
			// Waits a little to shoot another
			if (projectileDelayPrivate <= 0.75f && hasShot == false){
				Vector3 newPosition = new Vector3(gameObject.transform.position.x + 2f, gameObject.transform.position.y + 1f, gameObject.transform.position.z);
				Instantiate(bulletPrefab, newPosition, Quaternion.identity);
				hasShot = true;
				++bulletCount;
			}
		
			// Fires the projectile
			if (projectileDelayPrivate <= 0f){
				Vector3 newPosition = new Vector3(gameObject.transform.position.x + 2f, gameObject.transform.position.y - 1f, gameObject.transform.position.z);
				Instantiate(bulletPrefab, newPosition, Quaternion.identity);
				projectileDelayPrivate = projectileDelay;
				hasShot = false;
				++bulletCount;
			}
		}


	}

	public void Damage(int damageTaken)
	{
		currentHealth -= damageTaken;
		// The cast avoids integer division, which would give 0 for any partial health; 250 of 500
		// gives 0.5.
		float scaleSize = (float)currentHealth / enemyHealth;
		healthBar.GetComponent<Transform>().localScale = new Vector2(scaleSize, 1f);

		if (currentHealth <= 0){
			// Destroy takes effect at the end of the frame, so the lines below still run.
			Destroy(gameObject);

			if (SceneManager.GetActiveScene().buildIndex == 5){
				GameManager.checkpointPosition = Vector3.zero;
				SceneManager.LoadScene(6);
			}
		}
	}
}
