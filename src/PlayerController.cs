/*
 * Drives the player character each frame. Update reads input through playerInput, which turns keys
 * and axes into a velocity and passes it, scaled by frame time, to the Prime31
 * CharacterController2D. The same per-frame pass runs the sword attack window, the pause toggle,
 * three elemental shields and the damage overlay. Each shield cycles through draining, a delay and
 * refilling, tracked by per-element flags and a cached bar width from 0 to 256 UI units. Trigger
 * callbacks apply damage through PlayerDamage, which caps health at the maximum, resizes the
 * health bar and ends the game at zero.
 */
using UnityEngine;
using UnityEngine.UI;
using Prime31;
public class PlayerController : MonoBehaviour
{

    /// <summary>
    /// Seconds for a full 256-wide shield bar to drain or refill; with 8 the bar moves 32 units per
    /// second.
    /// </summary>
    public int DrainSpeed = 8;
    public float walkSpeed = 3f;
    /// <summary>
    /// Peak jump height in world units, turned into a launch speed together with gravity in
    /// playerInput.
    /// </summary>
    public float jumpHeight = 2f;
    public float gravity = -35f;
    /// <summary>
    /// Multiplies the final horizontal speed, so walkSpeed 3 with 0.5 moves the player 1.5 units
    /// per second.
    /// </summary>
    public float horizontalAcceleration = 0.5f;
    /// <summary>
    /// Maximum health, and the denominator of the health bar ratio.
    /// </summary>
    public int health = 150;
    public int potionHealing = 50;
    public bool playerControl = true;
    public GameObject camera;
    public GameObject healthBar;
    public GameObject earthShieldBar;
    public GameObject fireShieldBar;
    public GameObject waterShieldBar;
    public GameObject gameOverPanel;
    public GameObject PausePanel;
    public Collider2D swordTrigger;
    public Text activeShieldText;
    public GameObject waterShieldSprite;
    public GameObject earthShieldSprite;
    public GameObject fireShieldSprite;
    public AudioSource JumpSound;
    public AudioSource attackSound;
    public AudioSource healthPickUp;
    public AudioSource EnemyHit;
    public AudioSource PlayerDamageSound;
    public GameObject DamageScreen;
    public GameManager gameManager;

    /// <summary>
    /// Seconds a shield waits after being switched off or emptied before it starts refilling.
    /// </summary>
    public float delayTime;

    bool isFacingRight = true;
    private CharacterController2D characterController;
    private Animator animator;
    /// <summary>
    /// A float so damage-over-time zones can subtract fractions of a point each frame.
    /// </summary>
    private float currentHealth;
    private bool isJump;
    /// <summary>
    /// Stays true while the Fire0 axis is held, so holding it gives only one attack; cleared when
    /// the axis returns to 0.
    /// </summary>
    public bool attackpressed;
    /// <summary>
    /// Blocks a new jump request until the jump input is released.
    /// </summary>
    private bool jumpressed;
    /// <summary>
    /// Per-shield countdowns for the refill delay, reset to delayTime each time they run out.
    /// </summary>
    private float earthDelay;
    private float waterDelay;
    private float fireDelay;
    /// <summary>
    /// Remaining seconds of the current sword swing.
    /// </summary>
    private float swordTimer;
    /// <summary>
    /// Seconds the damage overlay stays visible; restored to 0.5 each time it is hidden.
    /// </summary>
    private float damagedelay = 0.5f;
    /// <summary>
    /// Working copies of each shield bar's sizeDelta; x is the bar width, drained toward 0 and
    /// refilled to 256, then written back to the RectTransform.
    /// </summary>
    private Vector2 earthShieldBarLength;
    private Vector2 waterShieldBarLength;
    private Vector2 fireShieldBarLength;


    private bool isAttacking;
    /// <summary>
    /// Per-shield phase flags: draining while the shield is up, then delay, then filling.
    /// </summary>
    private bool isEarthDraining;
    private bool isWaterDraining;
    private bool isFireDraining;

    private bool isEarthFilling;
    private bool isWaterFilling;
    private bool isFireFilling;

    private bool isEarthDelay;
    private bool isWaterDelay;
    private bool isFireDelay;

    /// <summary>
    /// True while that shield is up; the trigger handlers check it to block the element it
    /// counters.
    /// </summary>
    private bool waterShield;
    private bool earthShield;
    private bool fireShield;




    // Start is called before the first frame update
    void Start()
    {
        characterController = gameObject.GetComponent<CharacterController2D>();
        animator = gameObject.GetComponent<Animator>();
        // Delay counters start full, so the first delay after a shield ends lasts delayTime.
        earthDelay = delayTime;
        waterDelay = delayTime;
        fireDelay = delayTime;
        camera.GetComponent<CameraFollow2D>().startCameraFollow(gameObject);
        // Vector3.zero means no checkpoint is stored; WaterBoss sets it back to zero before
        // loading the next scene. A nonzero value respawns the player at the last checkpoint.
        if (GameManager.checkpointPosition != Vector3.zero)
        {
            gameObject.transform.position = GameManager.checkpointPosition;
        }
        // The sword collider is enabled only during the 0.2 second attack window.
        swordTrigger.enabled = false;
        currentHealth = health;

    }

    // Update is called once per frame
    void Update()
    {
        // Once playerControl is false, after death, no input is read and the character is not
        // moved; the pause toggle and shield timers stop too because they run inside playerInput.
        if (playerControl)
        {
            var moveVector = playerInput();

            // playerInput returns units per second; multiplying by Time.deltaTime gives this
            // frame's displacement. While paused, deltaTime is 0, so the player stays put.
            characterController.move(moveVector * Time.deltaTime);
        }

    }

    /// <summary>
    /// Builds this frame's velocity from input and runs every per-frame gameplay timer, so it must
    /// be called exactly once per frame; each timer subtracts Time.deltaTime.
    /// </summary>
    Vector3 playerInput()
    {
        #region Handle Horizontal Movement
        // Jump requests are accepted only while grounded.
        if (characterController.isGrounded)
        {
            animator.SetFloat("Jumping", 0);

            // A key-down or a full Jump axis sets isJump; jumpressed stops a held key from making
            // a second request after landing.
            if (!jumpressed)
            {
                if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown("joystick button 0")|| Input.GetAxis("Jump") == 1)
                {
                    isJump = true;
                    jumpressed = true;
                }
            }
            if (Input.GetKeyUp(KeyCode.Space) || Input.GetKeyUp("joystick button 0") || Input.GetAxis("Jump") == 0)
            {
                jumpressed = false;
            }
        }

        // Starts from the controller's velocity so vertical speed carries over between frames; x
        // is overwritten below.
        var velocity = characterController.velocity;

        // Parenting to ground tagged MovingPlatform makes the platform's motion carry the player;
        // leaving it clears the parent.
        if (characterController.isGrounded && characterController.ground != null &&
            characterController.ground.tag == "MovingPlatform")
        {
            transform.parent = characterController.ground.transform;
        }
        else if (transform.parent != null)
        {
            transform.parent = null;
        }

        // Horizontal speed is not kept between frames, so releasing the input stops the player at
        // once.
        velocity.x = 0;
        //Horizontal Movement
        
        
        if (Input.GetAxis("Horizontal") < 0)
        {
            velocity.x = -walkSpeed;
            animator.SetFloat("Running", 1);
            // Flipping localScale.x mirrors the sprite and its children, such as the sword
            // trigger; isFacingRight makes the flip happen once per change of direction.
            if (isFacingRight)
            {
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
            }
            isFacingRight = false;
        }
        else if(Input.GetAxis("Horizontal") > 0)
        {
            velocity.x = walkSpeed;
            animator.SetFloat("Running", 1);
            if (!isFacingRight)
            {
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
            }
            isFacingRight = true;
        }
        else
        {
            animator.SetFloat("Running", 0);
        }


        #endregion

        #region Handle Jump Input
        // Needs both a pending request and the Jump axis held; clearing isJump makes one press
        // give one jump.
        if (Input.GetAxis("Jump") > 0 && isJump)
        {
            // Launch speed that reaches jumpHeight under gravity, v = sqrt(2·h·g); with 2 and -35
            // that is sqrt(140), about 11.8 units per second.
            velocity.y = Mathf.Sqrt(2.0f * jumpHeight * -gravity);
            animator.SetFloat("Jumping", 1);
            JumpSound.Play();
            isJump = false;
        }

        #endregion

        #region Handle Attacking

        if (Input.GetAxis("Fire0") == 0)
        {
            attackpressed = false;
        }

        // The keyboard attack uses key-down edges; isAttacking stops a new press from restarting a
        // swing already in progress.
        if(Input.GetKeyDown(KeyCode.F) || Input.GetKeyDown(KeyCode.J))
        {
            if (isAttacking == false)
            {
                attackSound.Play();
                swordTimer = 0.2f;

                animator.SetBool("IsAttacking", true);
                swordTrigger.enabled = true;

                isAttacking = true;
            }

        }

        // The controller attack is an axis, so attackpressed supplies the edge detection that
        // GetKeyDown gives the keyboard.
        if (Input.GetAxis("Fire0") == 1 && attackpressed == false && isAttacking == false)
        {
            attackSound.Play();

            swordTimer = 0.2f;

            animator.SetBool("IsAttacking", true);

            swordTrigger.enabled = true;

            attackpressed = true;

            isAttacking = true;

        }

        // The swing ends when swordTimer runs out, which disables the trigger and the animation
        // flag about 0.2 seconds after the press.
        if (isAttacking == true)
        {
            if (swordTimer > 0)
            {
                swordTimer -= Time.deltaTime;
            }
            else
            {
                isAttacking = false;
                swordTrigger.enabled = false;

                animator.SetBool("IsAttacking", false);
            }
        }

        #endregion

        // Toggles Time.timeScale between 0 and 1; the check does not rely on deltaTime, so it
        // still works while paused.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown("joystick button 7"))
        {
            if (Time.timeScale != 0 )
            {
                Time.timeScale = 0;
                PausePanel.SetActive(true);
            }
            else
            {
                Time.timeScale = 1;
                PausePanel.SetActive(false);
            }
        }

        #region Handle Shield Use

        // Turning a shield on first shuts off whichever other shield is draining and sends it to
        // its delay phase. This keeps at most one shield draining.
        if (Input.GetKeyDown(KeyCode.Alpha1) || Input.GetKeyDown(KeyCode.Alpha8) || Input.GetKeyDown("joystick button 3"))
        {
                if (earthShieldBar != null)
                {
                if (isWaterDraining == true)
                {
                    isWaterDelay = true;
                    isWaterDraining = false;
                    waterShieldSprite.SetActive(false);
                    waterShield = false;
                }
                else if (isFireDraining == true)
                {
                    isFireDelay = true;
                    isFireDraining = false;
                    fireShieldSprite.SetActive(false);
                    fireShield = false;
                }

                // Pressing the key of the active shield turns it off early: it enters the delay
                // and keeps its remaining width.
                if (isEarthDraining == true)
                    {
                        isEarthDraining = false;
                        isEarthDelay = true;
                        earthDelay = delayTime;
                        earthShieldBarLength = earthShieldBar.GetComponent<RectTransform>().sizeDelta;
                        earthShield = false;

                    activeShieldText.text = "No Shield Active";
                    earthShieldSprite.SetActive(false);
                }
                    else
                    {
                        // Activation cancels any refill in progress and drains from the current
                        // width. A half-full bar (128) lasts 4 seconds with DrainSpeed 8.
                        isEarthFilling = false;
                        isEarthDelay = false;
                        isEarthDraining = true;
                        earthDelay = delayTime;
                        earthShieldBarLength = earthShieldBar.GetComponent<RectTransform>().sizeDelta;
                        earthShield = true;

                    activeShieldText.text = "Earth Shield Active";
                    earthShieldSprite.SetActive(true);
                }
                }

        }
        else if (Input.GetKeyDown(KeyCode.Alpha2) || Input.GetKeyDown(KeyCode.Alpha9) || Input.GetKeyDown("joystick button 2"))
        {
            // The water shield key follows the same pattern as earth.
            if (waterShieldBar != null)
            {
                if (isEarthDraining == true)
                {
                    isEarthDelay = true;
                    isEarthDraining = false;
                    earthShieldSprite.SetActive(false);
                    earthShield = false;
                }
                else if (isFireDraining == true)
                {
                    isFireDelay = true;
                    isFireDraining = false;
                    fireShieldSprite.SetActive(false);
                    fireShield = false;
                }

                if (isWaterDraining == true)
                {
                    isWaterDraining = false;
                    isWaterDelay = true;
                    waterDelay = delayTime;
                    waterShieldBarLength = waterShieldBar.GetComponent<RectTransform>().sizeDelta;
                    waterShield = false;
                    activeShieldText.text = "No Shield Active";
                    waterShieldSprite.SetActive(false);
                }
                else
                {
                    isWaterFilling = false;
                    isWaterDelay = false;
                    isWaterDraining = true;
                    waterDelay = delayTime;
                    waterShieldBarLength = waterShieldBar.GetComponent<RectTransform>().sizeDelta;
                    waterShield = true;

                    activeShieldText.text = "Water Shield Active";
                    waterShieldSprite.SetActive(true);

                }
                }
                

        }
        else if (Input.GetKeyDown(KeyCode.Alpha3) || Input.GetKeyDown(KeyCode.Alpha0) || Input.GetKeyDown("joystick button 1"))
        {
            // The fire shield key follows the same pattern as earth.
            if (fireShieldBar != null)
            {
                if (isEarthDraining == true)
                {
                    isEarthDelay = true;
                    isEarthDraining = false;
                    earthShieldSprite.SetActive(false);
                    earthShield = false;
                }
                else if (isWaterDraining == true)
                {
                    isWaterDelay = true;
                    isWaterDraining = false;
                    waterShieldSprite.SetActive(false);
                    waterShield = false;
                }

                if (isFireDraining == true)
                {
                    isFireDraining = false;
                    isFireDelay = true;
                    fireDelay = delayTime;
                    fireShieldBarLength = fireShieldBar.GetComponent<RectTransform>().sizeDelta;
                    fireShield = false;

                    activeShieldText.text = "No Shield Active";
                    fireShieldSprite.SetActive(false);

                }
                else
                {
                    isFireFilling = false;
                    isFireDelay = false;
                    isFireDraining = true;
                    fireDelay = delayTime;
                    fireShieldBarLength = fireShieldBar.GetComponent<RectTransform>().sizeDelta;
                    fireShield = true;

                    activeShieldText.text = "Fire Shield Active";
                    fireShieldSprite.SetActive(true);
                }
                }

        }


        // Only one bar drains per frame, through this else-if chain. Once the width drops below 0,
        // the shield expires, hides its sprite and starts its delay.
        if (isEarthDraining == true)
        {
            if(earthShieldBarLength.x >= 0)
            {
                // At 60 frames per second with DrainSpeed 8, each frame removes 256 / 8 / 60,
                // about 0.53 units.
                earthShieldBarLength.x -= Time.deltaTime * 256 / DrainSpeed;
                earthShieldBar.GetComponent<RectTransform>().sizeDelta = earthShieldBarLength;
            }
            else
            {
                isEarthDraining = false;
                isEarthDelay = true;
                earthShield = false;
                earthShieldSprite.SetActive(false);
                activeShieldText.text = "No Shield Active";
            }
        }
        else if (isWaterDraining == true)
        {
            if (waterShieldBarLength.x >= 0)
            {
                waterShieldBarLength.x -= Time.deltaTime * 256 / DrainSpeed;
                waterShieldBar.GetComponent<RectTransform>().sizeDelta = waterShieldBarLength;
            }
            else
            {
                isWaterDraining = false;
                isWaterDelay = true;
                waterShield = false;
                waterShieldSprite.SetActive(false);
                activeShieldText.text = "No Shield Active";
            }
        }
        else if (isFireDraining == true)
        {
            if (fireShieldBarLength.x >= 0)
            {
                fireShieldBarLength.x -= Time.deltaTime * 256 / DrainSpeed;
                fireShieldBar.GetComponent<RectTransform>().sizeDelta = fireShieldBarLength;
            }
            else
            {
                isFireDraining = false;
                isFireDelay = true;
                fireShield = false;
                fireShieldSprite.SetActive(false);
                activeShieldText.text = "No Shield Active";
            }
        }

        // Delay timers run independently, so several shields can count down at once; at zero the
        // shield switches to filling and its timer is reset for next time.
        if (isEarthDelay == true)
        {
            earthDelay -= Time.deltaTime;
            if (earthDelay <= 0)
            {
                isEarthFilling = true;
                isEarthDelay = false;
                earthDelay = delayTime;
            }
        }
        if (isWaterDelay == true)
        {
            waterDelay -= Time.deltaTime;
            if (waterDelay <= 0)
            {
                isWaterFilling = true;
                isWaterDelay = false;
                waterDelay = delayTime;
            }
        }
        if (isFireDelay == true)
        {

            fireDelay -= Time.deltaTime;
            if (fireDelay <= 0)
            {
                isFireFilling = true;
                isFireDelay = false;
                fireDelay = delayTime;
            }
        }
        //Filling
        if (isEarthFilling == true)
        {
            // Refills at the drain rate until the width passes 256; turning the shield back on
            // clears the filling flag and stops the refill.
            if (earthShieldBarLength.x <= 256)
            {
                earthShieldBarLength.x += Time.deltaTime * 256 / DrainSpeed;
                earthShieldBar.GetComponent<RectTransform>().sizeDelta = earthShieldBarLength;
            }
            else
            {
                isEarthFilling = false;

            }
        }
        if (isWaterFilling == true)
        {
            if (waterShieldBarLength.x <= 256)
            {
                waterShieldBarLength.x += Time.deltaTime * 256 / DrainSpeed;
                waterShieldBar.GetComponent<RectTransform>().sizeDelta = waterShieldBarLength;
            }
            else
            {
                isWaterFilling = false;
            }
        }
        if (isFireFilling == true)
        {
            
            if (fireShieldBarLength.x <= 256)
            {
                fireShieldBarLength.x += Time.deltaTime * 256 / DrainSpeed;
                fireShieldBar.GetComponent<RectTransform>().sizeDelta = fireShieldBarLength;
            }
            else
            {
                isFireFilling = false;
            }

        }

        #endregion
        #region Handle Damage Screen Removal

        // Hides the damage overlay 0.5 seconds after it appears; the trigger handlers only turn it
        // on.
        if (DamageScreen.activeSelf)
        {
            damagedelay -= Time.deltaTime;
            if (damagedelay <= 0)
            {
                DamageScreen.SetActive(false);
                damagedelay = 0.5f;
            }
        }

        #endregion

        // Applied after all input handling, so it scales whichever horizontal speed was chosen.
        velocity.x *= horizontalAcceleration;

        // Gravity accumulates into the carried-over vertical speed each frame.
        velocity.y += gravity * Time.deltaTime;

        return velocity;
    }


    /// <summary>
    /// Resolves a contact by tag; at most one of the hurt branches runs. Elements counter each
    /// other: earth blocks water, water blocks fire, fire blocks earth. Bullets are told to Destroy
    /// themselves even when a shield absorbs them.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        #region Hurt Player
        if(collision.tag == "KillZ")
        {
            // KillZ kills at once, whatever the current health.
            PlayerFallDeath();
        }
        else if(collision.tag == "Damaging")
        {
            PlayerDamage(25);
            DamageScreen.SetActive(true);
        }
        else if(collision.tag == "WaterBullet")
        {
            if(earthShield == false)
            {
                PlayerDamage(10);
                DamageScreen.SetActive(true);
            }
            collision.SendMessageUpwards("Destroy");
        }
        else if(collision.tag == "WaterBigBullet")
        {
            if (earthShield == false)
            {
                PlayerDamage(100);
                DamageScreen.SetActive(true);

            }
            collision.SendMessageUpwards("Destroy");
        }
        else if(collision.tag == "FireBullet")
        {
            if (waterShield == false)
            {
                PlayerDamage(10);
                DamageScreen.SetActive(true);

            }
            collision.SendMessageUpwards("Destroy");
        }
        else if(collision.tag == "FireBigBullet")
        {
            if (waterShield == false)
            {
                PlayerDamage(100);
                DamageScreen.SetActive(true);

            }
            collision.SendMessageUpwards("Destroy");
        }
        else if(collision.tag == "EarthBullet")
        {
            if (fireShield == false)
            {
                PlayerDamage(10);
                DamageScreen.SetActive(true);

            }
            collision.SendMessageUpwards("Destroy");
        }
        else if (collision.tag == "EarthBigBullet")
        {
            if (fireShield == false)
            {
                PlayerDamage(100);
                DamageScreen.SetActive(true);

            }
            collision.SendMessageUpwards("Destroy");
        }
        else if (collision.tag == "EarthBossBullet")
        {
            if (fireShield == false)
            {
                PlayerDamage(50);
                DamageScreen.SetActive(true);

            }
            collision.SendMessageUpwards("Destroy");
        }
        else if (collision.tag == "FireBossBullet")
        {
            if (waterShield == false)
            {
                PlayerDamage(50);
                DamageScreen.SetActive(true);

            }
            collision.SendMessageUpwards("Destroy");
        }
        else if (collision.tag == "WaterBossBullet")
        {
            if (earthShield == false)
            {
                PlayerDamage(50);
                DamageScreen.SetActive(true);

            }
            collision.SendMessageUpwards("Destroy");
        }
        else if(collision.tag == "Enemy")
        {
            //No Attack
            if (isAttacking == false)
            {
                // Plain enemies hurt the player on contact unless a swing is active; during a
                // swing they take 100 through their Damage method.
                PlayerDamage(25);
                DamageScreen.SetActive(true);

            }
            else
            {
                EnemyHit.Play();
                collision.SendMessageUpwards("Damage", 100);
            }
        }
        else if (collision.tag == "WaterEnemy")
        {
            //No Attack
            if (isAttacking == false)
            {
                // Outside a swing, the countering shield blocks contact damage. During a swing the
                // enemy is hurt only if that shield is up; without it the player takes 25.
                if (earthShield == false)
                {
                    PlayerDamage(25);
                    DamageScreen.SetActive(true);

                }
            }
            else if (earthShield == true)
            {
                EnemyHit.Play();
                collision.SendMessageUpwards("Damage", 100);
            }
            else
            {
                PlayerDamage(25);
                DamageScreen.SetActive(true);

            }
        }
        else if (collision.tag == "FireEnemy")
        {
            //No Attack
            if (isAttacking == false)
            {
                if (waterShield == false)
                {
                    PlayerDamage(25);
                    DamageScreen.SetActive(true);

                }
            }
            else if (waterShield == true)
            {
                EnemyHit.Play();
                collision.SendMessageUpwards("Damage", 100);
            }
            else
            {
                PlayerDamage(25);
                DamageScreen.SetActive(true);

            }
        }
        else if (collision.tag == "EarthEnemy")
        {
            //No Attack
            if (isAttacking == false)
            {
                if (fireShield == false)
                {
                    PlayerDamage(25);
                    DamageScreen.SetActive(true);

                }
            }
            else if (fireShield == true)
            {
                EnemyHit.Play();
                collision.SendMessageUpwards("Damage", 100);
            }
            else
            {
                PlayerDamage(25);
                DamageScreen.SetActive(true);

            }
        }
        else if(collision.tag == "Boss1Bullet")
        {
            PlayerDamage(50);
            DamageScreen.SetActive(true);

            collision.SendMessageUpwards("Destroy");
        }
        else if(collision.tag == "Bullet")
        {
            PlayerDamage(25);
            DamageScreen.SetActive(true);

            collision.SendMessageUpwards("Destroy");
        }
        #endregion
        if (collision.tag == "HealthPotion")
        {
            // Negative damage heals. With health 150, currentHealth rises by 150 and PlayerDamage
            // caps it, so the potion always restores full health; no hurt sound plays because the
            // amount is not positive.
            PlayerDamage(-health);
            healthPickUp.Play();
            collision.SendMessageUpwards("Destroy");
        }
        if(collision.tag == "Checkpoint")
        {
            // The static position outlives the scene reload and is read in Start; the checkpoint
            // object removes itself, so it is taken once.
            GameManager.checkpointPosition = collision.gameObject.transform.position;
            gameManager.hasCheckpoint = true;
            collision.SendMessageUpwards("Destroy");
        }

    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        // Damage-over-time zones take 10 health per second while the player is inside without the
        // countering shield.
        if (collision.tag == "WaterDot")
        {
            if (earthShield == false)
            {
                PlayerDamage(10 * Time.deltaTime);
                DamageScreen.SetActive(true);
            }
        }
        else if (collision.tag == "EarthDot")
        {
            if (fireShield == false)
            {
                PlayerDamage(10 * Time.deltaTime);
                DamageScreen.SetActive(true);
            }
        }
        else if (collision.tag == "FireDot")
        {
            if (waterShield == false)
            {
                PlayerDamage(10 * Time.deltaTime);
                DamageScreen.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Shared by every damage source and by healing, where negative values heal. Example: health
    /// 150 and currentHealth 75 give ratio 0.5, so the bar becomes 128 by 32.
    /// </summary>
    public void PlayerDamage(float takenDamage)
    {
        if (takenDamage > 0)
        {
            PlayerDamageSound.Play();

        }
        currentHealth -= takenDamage;
            
            // Capped from above only, so healing cannot exceed the maximum.
            if(currentHealth > health)
            {
                currentHealth = health;
            }
            float ratio = currentHealth / health;
            healthBar.GetComponent<RectTransform>().sizeDelta = new Vector2(ratio * 256, 32);
        // The death check runs after the bar update, so the bar shows the final value.
        if(currentHealth <= 0)
        {
            PlayerDeath();
        }
    }
    /// <summary>
    /// Freezing time stops physics and every deltaTime-based timer; with playerControl false,
    /// Update no longer reads input.
    /// </summary>
    void PlayerDeath()
    {
        playerControl = false;
        gameOverPanel.SetActive(true);
        Time.timeScale = 0;
    }

    void PlayerFallDeath()
    {
        // Sets health and the bar to zero directly instead of calling PlayerDamage, so no hurt
        // sound plays.
        currentHealth = 0;
        healthBar.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 32);
        playerControl = false;
        gameOverPanel.SetActive(true);
        Time.timeScale = 0;
    }
}
