/*
 * Patrols an enemy back and forth between its start and an offset, and can fire bullets in the
 * direction it is heading. Start turns the offset into a world position and rescales speed so
 * Lerp's 0-to-1 timer moves at speed world units per second. At each end of the path the enemy
 * reverses, resets the timer and mirrors its sprite.
 */
using UnityEngine;

public class shooterAI : MonoBehaviour
{
    public int enemyHealth = 100;
    private int currentHealth;
    public bool isShooter;
    private float timer;
    /// <summary>
    /// Set in the inspector as an offset from the start position; Start converts it to world space.
    /// </summary>
    public Vector3 endPosition = Vector3.zero;
    public float speed = 1.0f;
    private Vector3 startPosition = Vector3.zero;
    private bool outgoing = true;
    public GameObject bulletPrefab;
    public float projectileDelay = 1f;
    private float projectileDelayPrivate;

    // Start is called before the first frame update
    void Start()
    {
        currentHealth = enemyHealth;
        projectileDelayPrivate = projectileDelay;
        startPosition = gameObject.transform.position;
        endPosition += startPosition;

        float distance = Vector3.Distance(startPosition, endPosition);
        if (distance != 0)
        {
            // An offset of 4 units with speed 1 gives 0.25, so each leg takes 4 seconds. A zero
            // offset leaves speed unchanged, and the enemy stays in place.
            speed /= distance;
        }
        // Mirrors the sprite once at spawn; each end of the path flips it again.
        transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime * speed;
        if (outgoing)
        {
            // Lerp clamps timer values above 1, so the last frame of a leg lands exactly on the
            // end point.
            transform.position = Vector3.Lerp(startPosition, endPosition, timer);
            if (timer > 1.0f)
            {
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
                outgoing = false;
                timer = 0;
            }
        }
        else
        {
            transform.position = Vector3.Lerp(endPosition, startPosition, timer);
            if (timer > 1.0f)
            {
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
                outgoing = true;
                timer = 0;
            }
        }

        if (isShooter)
        {
            projectileDelayPrivate -= Time.deltaTime;
            if (projectileDelayPrivate <= 0)
            {
                // The enemy heads right when going out toward an end on the right, or coming back
                // toward a start on the right. Leftward shots spawn with a 180-degree turn about
                // y, so transform.right points left, the direction ProjectileMovement moves along.
                if (outgoing == (endPosition.x >= startPosition.x))
                {
                    Vector3 bulletPosition = new Vector3(gameObject.transform.position.x + 0.5f, gameObject.transform.position.y, gameObject.transform.position.z);
                    Instantiate(bulletPrefab, bulletPosition, Quaternion.identity);
                }
                else
                {
                    Vector3 bulletPosition = new Vector3(gameObject.transform.position.x - 0.5f, gameObject.transform.position.y, gameObject.transform.position.z);
                    Instantiate(bulletPrefab, bulletPosition, Quaternion.Euler(Vector3.down * 180));

                }
                projectileDelayPrivate = projectileDelay;
            }
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        // Draws endPosition as an offset; in play mode Start has already made it a world position.
        Gizmos.DrawLine(transform.position, Application.isPlaying ? endPosition : transform.position + endPosition);

    }

    public void Damage(int damageTaken)
    {
        // No health bar here; the enemy is removed once health reaches zero or below.
        currentHealth -= damageTaken;
        if(currentHealth <= 0)
        {
            Destroy(gameObject);
        }
    }

}
