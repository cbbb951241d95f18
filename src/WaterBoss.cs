/*
 * Runs a stationary boss's firing cycle and its health. While fewer than four small bullets have
 * been fired, each projectileDelay period fires one bullet one unit above and one unit below the
 * boss, two units to its right. After the fourth it waits one second, fires a big bullet at its
 * own height and starts over. Damage shrinks a scaled health bar; on death in build index 3 it
 * clears the checkpoint and loads scene 4.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class WaterBoss : MonoBehaviour
{
    public int enemyHealth = 500;
    private int currentHealth;
    public GameObject bulletPrefab;
    public GameObject bigBulletPrefab;
    public float projectileDelay = 1f;
    public GameObject healthBar;

    /// <summary>
    /// Small bullets fired since the last big bullet.
    /// </summary>
    private int bulletCount;
    /// <summary>
    /// Whether the upper shot of the current period has fired.
    /// </summary>
    private bool hasShot;

    private float projectileDelayPrivate;
    private float bigDelay = 1f;
    // Start is called before the first frame update
    void Start()
    {
        currentHealth = enemyHealth;
        projectileDelayPrivate = projectileDelay;

    }

    // Update is called once per frame
    void Update()
    {
        if(bulletCount >=4)
        {
            bigDelay -= Time.deltaTime;
            if(bigDelay <= 0)
            {
                Vector3 bulletPosition = new Vector3(gameObject.transform.position.x + 2, gameObject.transform.position.y, gameObject.transform.position.z);
                Instantiate(bigBulletPrefab, bulletPosition, Quaternion.identity);
                bulletCount = 0;
                bigDelay = 1f;
            }
        }
        else
        {
            projectileDelayPrivate -= Time.deltaTime;
            // With projectileDelay 1, shots come at 0.25s, 1.0s, 1.25s and 2.0s; that makes four,
            // so the big bullet follows at about 3.0s.
            if (projectileDelayPrivate <= 0.75f && hasShot == false)
            {
                Vector3 bulletPosition = new Vector3(gameObject.transform.position.x + 2, gameObject.transform.position.y + 1, gameObject.transform.position.z);
                Instantiate(bulletPrefab, bulletPosition, Quaternion.identity);
                hasShot = true;
                bulletCount++;
            }
            if (projectileDelayPrivate <= 0)
            {
                Vector3 bulletPosition = new Vector3(gameObject.transform.position.x + 2, gameObject.transform.position.y - 1, gameObject.transform.position.z);
                Instantiate(bulletPrefab, bulletPosition, Quaternion.identity);
                projectileDelayPrivate = projectileDelay;
                hasShot = false;
                bulletCount++;
            }
        }
    }

    public void Damage(int damageTaken)
    {
        currentHealth -= damageTaken;
        float ratio = (float)currentHealth / enemyHealth;
        // The bar shows health as its x scale: 250 of 500 gives 0.5.
        healthBar.GetComponent<Transform>().localScale = new Vector2(ratio,1);
        if(currentHealth <= 0)
        {
            Destroy(gameObject);
            if(SceneManager.GetActiveScene().buildIndex == 3)
            {
                // Clearing the static checkpoint makes the next scene's player start where it is
                // placed rather than at an old position.
                GameManager.checkpointPosition = Vector3.zero;
                SceneManager.LoadScene(4);
            }
        }
    }
}
