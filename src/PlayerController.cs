/*
 * Drives one player. Once MoveToPoints reports arrival, onStartingPositionReached turns input on.
 * From then on, each Update reads the move and aim axes, pushes the Rigidbody, turns the body away
 * from the aim stick and charges a shot while the stick is held. Releasing or flipping the aim
 * stick fires a HealProjectile opposite the previous frame's aim. onHit, onHurtByFire and
 * onHealedByPotion all change health through updateHealth, which clamps health and reports death
 * to GameManager.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour, Hittable, JuiceTarget
{
    // setup
    

    [Header("Setup")]
    public float movementMultiplier = 8000f;
    public float shootForceMultiplier = 800f;
    public string moveHorizontalInput = "Horizontal";
    public string moveVerticalInput = "Vertical";
    public string aimHorizontalInput = "Joy1AimX";
    public string aimVerticalInput = "Joy1AimY";
    public float maxHealth = 100f;
    public Color clrPlayer = Color.red;

    [Space]
    public float aimMultiplier = 3f;

    [Space]
    public float armBackAngleMax = -48;
    public float armForwardAngleMax = 65;
    public AnimationCurve armForwardCurve;

    [Space]
    public float maxSecondsAimHold = 2f;


    [Header("Bind")]
    public GameObject aimIndicator;

    [Space]
    public GameObject model;
    public GameObject modelArm;
    public GameObject modelHead;

    [Space]
    public Rigidbody rb;
    public GameObject prefabHealProjectile;
    public GameObject shootPoint;
    public HealthBar barHealth;
    

    [Space]
    public GameObject spellSphere;

    [Space]
    public Transform camFinalPosition; //  The end camera position on start pos animation
    [Header("Bind - Things to Color")]
    public GameObject[] objectsToColor;
 
    [Header("Debug")]
    public float lastHorizontal;
    public float lastVertical;
    public Vector3 velocity;
    public Vector3 aimPosition;
    public Vector3 lastAimPosition;

    [Space]
    public bool wasAiming = false;
    
    [Space]
    public float health = 0;
    
    [Space]
    public float aimHeldSeconds = 0;

    [Space]
    private bool enableInput;


    private void Start()
    {
        // Input stays off until onStartingPositionReached, and that method later takes 40 off this
        // full health.
        enableInput = false;
        barHealth.gameObject.SetActive(false);
        aimIndicator.SetActive(false);
        health = maxHealth;

        //Color bindings 
        foreach(GameObject each in objectsToColor)
        {
            Renderer rend = each.GetComponent<Renderer>();
            if (rend == null) { continue; }

            // Reading Renderer.material gives this renderer its own material instance, so the tint
            // does not spread to other objects that share the asset.
            Material mat = rend.material;
            if(mat == null) { continue; }

            mat.color = clrPlayer;
        }

        //spell sphere
        Color transparent = new Color(clrPlayer.r, clrPlayer.g, clrPlayer.b, 0.3f);
        spellSphere.GetComponent<Renderer>().material.color = transparent;
    }

    void Update()
    {
        processInput();
        checkHealth();

        // shoot fake
        if (Input.GetKeyDown(KeyCode.X))
        {
            // This is a debug shot. shootSpell fires along -lastAimPosition, so negating velocity
            // here sends the projectile in the direction of travel. It works even while input is
            // disabled.
            lastAimPosition = - rb.velocity.normalized * 1000f;
            shootSpell();
        }
    }

    private void FixedUpdate()
    {
    }



    void processInput()
    {
        //guard
        if(!enableInput) { return; }
        if(moveHorizontalInput == "") { return; }


        // movement
        lastHorizontal = Input.GetAxis(moveHorizontalInput) * movementMultiplier;
        lastVertical = Input.GetAxis(moveVerticalInput) * movementMultiplier;

        Vector3 horizontalMovement = Vector3.right * lastHorizontal;
        Vector3 verticalMovement = Vector3.forward * lastVertical;

        // The axes only set the direction, because normalizing drops the stick depth. With the
        // default 8000, both (0.5, 0.5) and (1, 1) give about (5657, 0, 5657). No input normalizes
        // to zero, which movePlayer skips.
        velocity = (horizontalMovement + verticalMovement).normalized * movementMultiplier;


        //aim
        float horz = Input.GetAxis(aimHorizontalInput);
        float vert = Input.GetAxis(aimVerticalInput);

        aimPosition = new Vector3(horz, 0, vert);

        // A sign flip on either axis counts as a release, so the else branch fires the charged
        // shot before aiming resumes on the new side.
        bool didAimChangeDirection;
        // Compares x and z: aim vectors keep the stick's vertical value in z.
        if(lastAimPosition.x > 0 && aimPosition.x < 0 ||
        lastAimPosition.x < 0 && aimPosition.x > 0 ||
        lastAimPosition.z > 0 && aimPosition.z < 0 ||
        lastAimPosition.z < 0 && aimPosition.z > 0)
        {
            didAimChangeDirection = true; 
        } else
        {
            didAimChangeDirection = false; 
        }


        if(!didAimChangeDirection && (horz != 0 || vert != 0))
        {
        
            float aimMagnitude = aimPosition.magnitude * aimMultiplier;
            aimIndicator.transform.localScale = new Vector3(2, aimMagnitude * 2, 1);


            // This equals the raw stick magnitude. A full diagonal can go above 1, but Lerp clamps
            // it, so the arm stops at armBackAngleMax. At 0.5 the arm sits at -24 degrees and
            // charging starts.
            float aimPerc = aimMagnitude / aimMultiplier;

            AshExtensions.log(this, "aimPerc:" + aimPerc);
            float angle = Mathf.Lerp(0, armBackAngleMax, aimPerc);
            Quaternion rot = Quaternion.Euler(0, angle, 0);
            modelArm.transform.localRotation = rot;

            if (aimPerc >= 0.5f)
            {
                aimHeldSeconds += Time.deltaTime;
            }

            wasAiming = true;
        } else
        {
            aimIndicator.transform.localScale = Vector3.zero;

            // shootSpell reads lastAimPosition before it is overwritten below, so the shot uses
            // the direction held on the previous frame.
            if (wasAiming)
            {
                shootSpell();
            }
            wasAiming = false;
            aimHeldSeconds = 0;
        }



        lastAimPosition = aimPosition;

        rotatePlayer();
        movePlayer();

        scaleSpellSphere();
    }

    float calcShotPowerPerc()
    {
        // The charge fraction stays in [0, 1]. Holding 1 s of the default 2 s gives 0.5, and
        // anything past 2 s stays at 1.
        return Mathf.Clamp01(aimHeldSeconds / maxSecondsAimHold);
    }

    void scaleSpellSphere()
    {
        // At full charge the sphere reaches scale 3.5, and at half charge it is 1.75.
        float factor = calcShotPowerPerc() * 3.5f;
        Vector3 scale = new Vector3(factor, factor, factor);
        spellSphere.transform.localScale = scale;
    }

    void movePlayer()
    {
        if (velocity == Vector3.zero) { return; }
        // The force is scaled by deltaTime because this runs from Update rather than FixedUpdate.
        rb.AddForce(velocity * Time.deltaTime);
    }

    void rotatePlayer()
    {
        // The indicator sits on the side opposite the stick, twice its deflection away. Looking at
        // it turns the player away from the stick, in line with the shot direction.
        aimIndicator.transform.position = model.transform.position - aimPosition * 2;


        if (aimPosition != Vector3.zero)
        {
            transform.LookAt(aimIndicator.transform);
        } else if(velocity != Vector3.zero)
        {
            // Faces the point velocity*2 ahead of the player.
            transform.LookAt(transform.position + velocity * 2);
        }
    }



    void shootSpell()
    {
        float shotPower = calcShotPowerPerc();


        // Swings the arm to armForwardAngleMax over 0.1 s, with no completion callback.
        Quaternion rot = Quaternion.Euler(0, armForwardAngleMax, 0);
        StartCoroutine(AshCR.rotateLocalTo(modelArm,
                                                        rot,
                                                        0.1f,
                                                        armForwardCurve, 
                                                        null));


        JuiceExt.getJuice(this).triggerShoot();

        // spawn
        GameObject go = Instantiate(prefabHealProjectile);
        go.transform.position = shootPoint.transform.position;
        go.transform.rotation = shootPoint.transform.rotation;

        HealProjectile projectile = go.GetComponent<HealProjectile>();
        projectile.init(this.gameObject, shotPower, clrPlayer);

        Vector3 shotForce;
        // This points opposite the last aim, matching the way rotatePlayer faced the player. A
        // zero lastAimPosition normalizes to zero, so the projectile gets no push.
        shotForce = -lastAimPosition.normalized* shootForceMultiplier;
        projectile.rb.AddForce(shotForce);
    }



    public void onGameStarted()
    {
        MoveToPoints moveToPoints = GetComponent<MoveToPoints>();
        if(moveToPoints != null)
        {
            moveToPoints.startMove();
        }
    }
    public void onHit(GameObject hitter)
    {
        // Only HealProjectile hitters matter. They heal by healAmount and push the player along
        // the projectile's travel direction, scaled by hitForce.
        HealProjectile projectile = hitter.GetComponent<HealProjectile>();
        if (projectile != null)
        {
            JuiceExt.getJuice(this).triggerHit();

            updateHealth(projectile.healAmount);
        
            Vector3 direction = projectile.rb.velocity.normalized;
            rb.AddForce(direction * projectile.hitForce);
        }
    }

    public void onHurtByFire(float damage)
    {
        updateHealth(-damage);
    }

    public void onHealedByPotion(float heal)
    {
        updateHealth(heal);
    }

    public void onStartingPositionReached()
    {
        enableInput = true;
        barHealth.gameObject.SetActive(true);
        aimIndicator.SetActive(true);
        // With the defaults, the player enters battle at 60 of 100 health before GameManager is
        // told it is ready.
        updateHealth(-40);
        GameManager.instance.onPlayerReadyForBattle();
    }

    // health
    void checkHealth()
    {
        // Runs every frame and after each change, keeping health within [0, maxHealth]. Reaching 0
        // calls die.
        if(health >= maxHealth)
        {
            health = maxHealth;
        }

        if(health <= 0)
        {
            health = 0f;

            die();
        }

    }

    void updateHealth(float change)
    {
        health += change;
        barHealth.health = health;
        checkHealth();
    }

    void die()
    {
        AshExtensions.log(this, "TODO DIE");
        GameManager.instance.onPlayerDied(this);
    }


    // Juice
    public Vector3 getVelocity()
    {
        return rb.velocity;
    }

    public float getMaxSpeed()
    {
        // A fixed cap reported through JuiceTarget, independent of movementMultiplier.
        return 100;
    }

    public GameObject getModel()
    {
        return model;
    }
    public Rigidbody getRB()
    {
        return rb;
    }

}
