/*
 * Flies the player body. FixedUpdate turns held input into tilt and upward thrust on the
 * Rigidbody2D, collects bound, speed and game-state corrections, and writes them once at the end.
 * Update turns the accumulated cumulRotZ into the Ship frame to show, or into the grounded or
 * relaxed pose. Collision callbacks count landings, flag contact with moving rocks and call Crash,
 * which above a speed threshold blinks the ship red, shakes the camera and drops every carried
 * Human2 through EjectAll. The crash flag, scoop flag and eject fraction are static, so Start
 * resets them and Update clears the flags when the blink timer runs out.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class newPlayer : MonoBehaviour {
	public engine._JanusPERSO personnality;
	public Transform limitTopRight;
	public Transform limitDownLeft;

    public float maxSpeed = 800;
	public engine eng;

    /// <summary>
    /// Start recomputes it from maxSpeed, so speed checks can compare sqrMagnitude directly, e.g.
    /// 800 gives 640000.
    /// </summary>
    private float maxSqrSpeed = 640000;
    
    public Vector3 v3Current;
    public float targetRotation;
    public float power;

    public float valueLimitFromPercentChoc;
	public float percentChoc;
    public float rigvelmag01;

    private Rigidbody2D r2d2;
    public static float _percentEject;
    /// <summary>
    /// Fixed-length slots for carried humans; EjectAll skips null slots and empties each one it
    /// handles.
    /// </summary>
    public GameObject[] human2Picked;
    public float lapsNext;

    public float lapsBlink;

    public float lapsBlinkSpeed;
    /// <summary>
    /// A blink lasts lapsBlink divided by lapsBlinkSpeed seconds: a crash alone would give 0.2 /
    /// 0.4 = 0.5 s, and a saved blink 0.2 / 1.0 = 0.2 s.
    /// </summary>
    public static float TIMELAPSBLINKCRASH=0.2f;
    public static float TIMELAPSBLINKSCOOP=0.2f;
    public static float TIMELAPSBLINKSAVED=0.2f;
    public static float TIMELAPSBLINKCRASHSPEED=0.4f;
    public static float TIMELAPSBLINKSCOOPSPEED=1.0f;
    public static float TIMELAPSBLINKSAVEDSPEED=1.0f;
    public GameObject[] Ship;
    public GameObject ShipRelax;
    public GameObject ShipGrounded;

    public GameObject GOWholeHook;
    public GameObject GOHooker;
    GameObject GOHookInLevel;
    public AudioSource audioShipHit;
    int inputType = 0;

    public float dirBlink;
    public Material[] mats;
    public float lapsFreqBlink;

    public float lapsGrounded;
    public float lapsStraightenUp;
    public bool bGrounded;

    public float centerZone;

    public float percentToEject = 0.25f;
    public float attackAngle;

    public float stepAnimMultip;
    public float directionRotZ;
    public float cumulRotZ;

    Camera cam;
    /// <summary>
    /// Static, so every instance shares them; Start clears both, and Update clears both when the
    /// blink runs out.
    /// </summary>
    public static bool _bCrashing;
    public static bool _bScooping;
    public float oldR2D2Vely;
    public static float VALUELIMITFORCRASH = 150f;
    public float witnessChocVely;
    public float witnessChoc;

    /// <summary>
    /// Set while touching a moving rock that travels toward its own side's edge.
    /// </summary>
    public bool bRockColl;

    void Start()
    {
        
        // Both limits are found by scene object name and throw if the object is absent. The top
        // limit object itself is then lowered by 235 units on level 0 and by 500 on level 1.
        limitTopRight = GameObject.Find("LimitUpRightShip").transform;
        if ( PlayerPrefs.GetInt("currentLevel") == 0)
        {
            limitTopRight.position = new Vector3(limitTopRight.position.x, limitTopRight.position.y- 235);

        }
        else if ( PlayerPrefs.GetInt("currentLevel") == 1)
        {
            limitTopRight.position = new Vector3(limitTopRight.position.x, limitTopRight.position.y - 500);

        }
        limitDownLeft = GameObject.Find("LimitDownLeftShip").transform;
        r2d2 = GetComponent<Rigidbody2D>();
        cam = Camera.main;
        v3Current = gameObject.transform.eulerAngles;
        if (stepAnimMultip <= 0) stepAnimMultip = 0.1f;

        _bCrashing = false;
        _bScooping = false;

        // These are the shared material assets, so blink colours change every renderer that uses
        // them; all of them start white at intensity 1.
        mats = new Material[Ship.Length];
        for (int i = 0; i <= Ship.Length - 1; i++)
        {
            mats[i] = Ship[i].GetComponent<SpriteRenderer>().sharedMaterial;
            mats[i].SetColor("_Color", new Color(1f, 1, 1f, 1f));
            mats[i].SetFloat("_Intensity", 1f);
        }
        maxSqrSpeed = maxSpeed * maxSpeed;
        lapsNext = 0;
        lapsBlink = 0;
        GOWholeHook.SetActive(false);
        oldR2D2Vely = r2d2.velocity.y;
        inputType = PlayerPrefs.GetInt("inputType");
    }


    void Update()
    {

        int cptLoop;
        int rotZValue;
        // Frame index around the upright frame 3: cumulRotZ -1.4 rounds to -1 and gives 2, while 5
        // gives 8, which is clamped to 6. mats uses the same index, so Ship needs seven entries.
        rotZValue = Mathf.Clamp(3 + Mathf.RoundToInt(cumulRotZ), 0, 6);

        if (lapsNext > 0)
        {
            lapsNext -= Time.deltaTime;
            if (lapsNext < 0)
            {
                lapsNext = 0;
            }
        }
        if (lapsBlink > 0)
        {
            // When the timer runs out, crash and scoop both end before the materials are restored.
            lapsBlink -= Time.deltaTime * lapsBlinkSpeed;
            if (lapsBlink < 0)
            {
                lapsBlink = 0;
                _bScooping = false;
                _bCrashing = false;
                // Every frame is reset, as the shown one may have changed during the blink.
                for (int i = 0; i <= mats.Length - 1; i++)
                {
                    mats[i].SetColor("_Color", new Color(1f, 1, 1f, 1f));
                    mats[i].SetFloat("_Intensity", 1f);
                }
                lapsFreqBlink = 0;
            }
        }
        // lapsFreqBlink bounces between 0 and 0.1 through dirBlink. Brightness follows lapsBlink
        // through Mathf.Lerp, which clamps its factor: it holds 1 + 4 * _percentEject while
        // lapsBlink is 0.1 or more, then fades to 1. E.g. _percentEject 0.5 gives a peak of 3.
        if (_bCrashing)
        {
            lapsFreqBlink += Time.deltaTime * dirBlink;
            if (lapsFreqBlink < 0)
            {
                dirBlink = 1f;
                lapsFreqBlink = 0;
            }
            else if (lapsFreqBlink > 0.1f)
            {
                lapsFreqBlink = 0.1f;
                dirBlink = -1f;
            }
            mats[rotZValue].SetColor("_Color", new Color(1f, 0f, 0f, 1f));
            mats[rotZValue].SetFloat("_Intensity", Mathf.Lerp(1f, 1f + 4 * _percentEject, lapsBlink / 0.1f));
        }
        else if (_bScooping)
        {
            lapsFreqBlink += Time.deltaTime * dirBlink;
            if (lapsFreqBlink < 0)
            {
                dirBlink = 1f;
                lapsFreqBlink = 0;
            }
            else if (lapsFreqBlink > 0.1f)
            {
                lapsFreqBlink = 0.1f;
                dirBlink = -1f;
            }
            // Scooping blinks blue with a fixed peak intensity of 5.
            mats[rotZValue].SetColor("_Color", new Color(0f, 0f, 1f, 1f));
            mats[rotZValue].SetFloat("_Intensity", Mathf.Lerp(1f, 5f, lapsBlink / 0.1f));
        }
        // rotation of ship

        ShipRelax.SetActive(false);
        // Both poses are hidden each frame, and at most one of them is shown again below, only for
        // frame 3.
        ShipGrounded.SetActive(false);
        for (cptLoop = 0; cptLoop <= Ship.Length - 1; cptLoop++)
        {
            if (cptLoop == rotZValue)
            {
                // While grounded, lapsGrounded is held at 0.5 and ShipRelax shows until
                // lapsStraightenUp runs out, after which ShipGrounded shows. After lift-off the
                // pose stays for 0.5 s more, then the upright frame returns and lapsStraightenUp
                // is re-armed to 0.5.
                if (cptLoop == 3)
                {
                    if (bGrounded)
                    {
                        lapsGrounded = 0.5f;
                        Ship[cptLoop].SetActive(false);
                        if (lapsStraightenUp > 0f)
                        {
                            lapsStraightenUp -= Time.deltaTime;
                            if (lapsStraightenUp <= 0f)
                            {
                                lapsStraightenUp = 0f;
                                ShipGrounded.SetActive(true);
                            }
                            else
                            {
                                ShipRelax.SetActive(true);
                            }
                        }
                        else
                        {
                            ShipGrounded.SetActive(true);
                        }
                    }
                    else
                    {
                        if (lapsGrounded > 0f)
                        {
                            lapsGrounded -= Time.deltaTime;
                            if (lapsGrounded <= 0f)
                            {
                                lapsGrounded = 0f;
                                Ship[cptLoop].SetActive(true);
                            }
                            else
                            {
                                Ship[cptLoop].SetActive(false);
                                if (lapsStraightenUp == 0f)
                                {
                                    ShipGrounded.SetActive(true);
                                }
                                else
                                {
                                    ShipRelax.SetActive(true);
                                }


                            }
                        }
                        else
                        {
                            Ship[cptLoop].SetActive(true);
                            lapsStraightenUp = 0.5f;
                        }
                    }
                }
                else
                {
                    Ship[cptLoop].SetActive(true);
                }
            }
            else
            {
                Ship[cptLoop].SetActive(false);
            }
        }
    }

    void FixedUpdate()
    {
        float lerping = 10f;

        // Grounded means a speed of at most about 0.316, which also holds at any near-stop in the
        // air.
        if (r2d2.velocity.sqrMagnitude <= 0.1f)
        {
            bGrounded = true;
        }
        else
        {
            bGrounded = false;
        }

        Vector3 v3Velocity = r2d2.velocity;
        Vector3 v3Position = r2d2.position;
        Vector3 v3BodyPosition = gameObject.transform.position;

        // Corrections are gathered in these copies and flags and written once after the bound and
        // speed checks, so later checks build on earlier ones.
        bool bSetVelocity = false, bSetPosition = false;
        // interaction in game : 
        if (engine._GameState == engine._GameSateFSM.Playing && Input.GetMouseButton(0))
        {
            lapsGrounded = 0.5f;
            lapsStraightenUp = 0.5f;
            Vector3 screen_point = cam.WorldToScreenPoint(v3BodyPosition);

            // Holding on the right half tilts to -attackAngle and on the left half to
            // +attackAngle; thrust follows the body's up axis, so the tilt steers.
            if (Input.mousePosition.x > (Screen.width * 0.5f))
                targetRotation = -attackAngle;
            else
                targetRotation = attackAngle;

            // HANDLING THE PRESENCE OF MAN WITH TOUCH INPUT ONLY! ###############################
            if (Application.isEditor)
            {
                // Shift in the editor, or a second touch on a device, cancels the tilt and damps
                // horizontal speed by 1 - 2 * fixedDeltaTime per step, which is 0.96 at a 0.02 s
                // step.
                if ((Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)))
                {
                    targetRotation = 0f;
                    r2d2.velocity = new Vector2(r2d2.velocity.x * (1f - (Time.fixedDeltaTime * 2f)), r2d2.velocity.y);
                }
            }
            else
            {
                if (Input.touchCount > 1)
                {
                    targetRotation = 0f;
                    r2d2.velocity = new Vector2(r2d2.velocity.x * (1f - (Time.fixedDeltaTime * 2f)), r2d2.velocity.y);
                }
            }
                // ###################################################################################
                v3Current = Vector3.Lerp(v3Current, new Vector3(0, 0, targetRotation), Time.fixedDeltaTime*lerping);

            // v3Current has closed 10 * fixedDeltaTime of its gap to the target, 20 % at a 0.02 s
            // step, and only its Z reaches the body.
            gameObject.transform.eulerAngles = new Vector3(gameObject.transform.eulerAngles.x, gameObject.transform.eulerAngles.y, v3Current.z);
            // With power 0 and a 0.02 s step, this is 100 units of force along the body's up axis.
            r2d2.AddForce(gameObject.transform.up  * Time.fixedDeltaTime * 5000f * (1f + power));
            // snap
            lerping = 0.005f;
            v3Current = Vector3.Lerp(v3Current, new Vector3(0, 0, 0), Time.fixedDeltaTime * lerping);


            // cumulRotZ grows by stepAnimMultip per second in the tilt direction. It restarts at 0
            // when the sign flips and is zeroed while v3Current.z is within ±0.1. With
            // stepAnimMultip 2 it passes 0.5 after 0.25 s, moving the frame from 3 to 4 or 2.
            if (v3Current.z < -0.1f)
            {
                if (cumulRotZ > 0f) cumulRotZ = 0f;
                directionRotZ = -1f;
            }
            else if (v3Current.z > 0.1f)
            {
                if (cumulRotZ < 0f) cumulRotZ = 0;
                directionRotZ = +1f;
            }
            else
            {
                directionRotZ = cumulRotZ = 0f;
            }
            cumulRotZ = cumulRotZ + (Time.fixedDeltaTime * directionRotZ * stepAnimMultip);
        }
        else
        {
            // interaction in the choc phase : 
            if (engine._GameState >= engine._GameSateFSM.PlayerLoosingPh01)
            {
                // At or past PlayerLoosingPh01 in the enum's declared order, input is ignored. The
                // body straightens, gets a fixed upward push, loses its horizontal speed and
                // drifts toward x = 0 by fixedDeltaTime of the gap per step.
                lapsGrounded = 0.5f;
                lapsStraightenUp = 0.5f;
                targetRotation = 0f;

                lerping = 5f;
                v3Current = Vector3.Lerp(v3Current, new Vector3(0, 0, 0), Time.fixedDeltaTime * lerping);
                gameObject.transform.eulerAngles = new Vector3(gameObject.transform.eulerAngles.x, gameObject.transform.eulerAngles.y, v3Current.z);
                r2d2.AddForce(gameObject.transform.up * Time.fixedDeltaTime * 10000f);

                if (v3Current.z < -0.1f)
                {
                    if (cumulRotZ > 0f) cumulRotZ = 0f;
                    directionRotZ = -1f;
                }
                else if (v3Current.z > 0.1f)
                {
                    if (cumulRotZ < 0f) cumulRotZ = 0;
                    directionRotZ = +1f;
                }
                else
                {
                    directionRotZ = cumulRotZ = 0f;
                }

                cumulRotZ = cumulRotZ + (Time.fixedDeltaTime * directionRotZ * stepAnimMultip);

                v3Velocity = new Vector3(0, v3Velocity.y);
                v3Position = v3BodyPosition = Vector3.Lerp(v3BodyPosition, new Vector3(0, v3BodyPosition.y, v3BodyPosition.z), Time.fixedDeltaTime);
                bSetVelocity = true;
                bSetPosition = true;
            }
            // interaction in the choc phase : + endTime  : 
            else
            {
                lerping = 5f;
                v3Current = Vector3.Lerp(v3Current, new Vector3(0, 0, 0), Time.fixedDeltaTime * lerping);
                gameObject.transform.eulerAngles = new Vector3(gameObject.transform.eulerAngles.x, gameObject.transform.eulerAngles.y, v3Current.z);

                // Multiplying by 10 * fixedDeltaTime, which is 0.2 at a 0.02 s step, shrinks the
                // tilt count fast and brings the display back to frame 3.
                cumulRotZ = cumulRotZ * 10f * Time.fixedDeltaTime;
            }
        }

        
        // The ceiling applies only while Playing. The floor always applies and calls Crash, which
        // judges the hit from the previous step's vertical speed.
        if (v3BodyPosition.y > limitTopRight.position.y && engine._GameState == engine._GameSateFSM.Playing)
        {
            v3Velocity = new Vector3(v3Velocity.x, 0f);
            v3Position = new Vector3(v3Position.x, limitTopRight.position.y);
            bSetVelocity = true;
            bSetPosition = true;
        }
        else if (v3BodyPosition.y < limitDownLeft.position.y)
        {
            Crash();
            v3Velocity = new Vector3(0f, 0f);
            v3Position = new Vector3(v3Position.x, limitDownLeft.position.y);
            bSetVelocity = true;
            bSetPosition = true;
        }

        if (v3BodyPosition.x < limitDownLeft.position.x)
        {
            v3Velocity = new Vector3(0f, v3Velocity.y);
            v3Position = new Vector3(limitDownLeft.position.x, v3Position.y);
            bSetVelocity = true;
            bSetPosition = true;
        }
        else if (v3BodyPosition.x > limitTopRight.position.x)
        {
            v3Velocity = new Vector3(0f, v3Velocity.y);
            v3Position = new Vector3(limitTopRight.position.x, v3Position.y);
            bSetVelocity = true;
            bSetPosition = true;
        }
        // Reads the body's current speed but scales the corrected copy, e.g. 1000 units/s with
        // maxSpeed 800 is written back with length 800.
        if (r2d2.velocity.sqrMagnitude > maxSqrSpeed)
        {
            v3Velocity = v3Velocity.normalized * maxSpeed;
            bSetVelocity = true;
        }

        // leaving emplacement defined :
        if (bSetVelocity)
        {
            r2d2.velocity = v3Velocity;
        }
        // leaving emplacement defined :
        if (bSetPosition)
        {
            r2d2.position = v3BodyPosition = v3Position;
        }
        // A bound correction while bRockColl is set makes eng.scoreTimeInSec -1.
        if (bSetPosition && bRockColl) eng.scoreTimeInSec = -1;

        // Squared-speed fraction, e.g. 400 of 800 gives 160000 / 640000 = 0.25.
        rigvelmag01 = Mathf.Clamp01(Mathf.Clamp(v3Velocity.sqrMagnitude, 0, maxSqrSpeed) / maxSqrSpeed);

        // Kept for the next step's collision callbacks and Crash, which use it in place of the
        // velocity at contact.
        oldR2D2Vely = r2d2.velocity.y;
        gameObject.transform.position = v3BodyPosition;
    }
    void OnTriggerEnter2D(Collider2D coll)
    {
        // A level hook is swapped for GOHooker, which takes its position, local rotation and both
        // velocities; the level hook is then deactivated.
        if (coll.gameObject.tag == "TagHookerInLevel")
        {
            GOWholeHook.SetActive(true);
            GOHookInLevel = coll.gameObject;
            GOHooker.transform.position = GOHookInLevel.transform.position;
            GOHooker.transform.localRotation = GOHookInLevel.transform.localRotation;

            Rigidbody2D rb2dbefore = GOHookInLevel.GetComponent<Rigidbody2D>();
            Rigidbody2D rb2d = GOHooker.GetComponent<Rigidbody2D>();
            rb2d.velocity = rb2dbefore.velocity;
            rb2d.angularVelocity = rb2dbefore.angularVelocity;
            GOHookInLevel.SetActive(false);
        }
    }
    void OnCollisionEnter2D(Collision2D coll)
    {
        // Contact with layer 12, where Rock.Start puts moving rocks, or with layer 9 counts a
        // landing only when vertical speed is within 0.1.
        if (coll.gameObject.layer == 12 || coll.gameObject.layer == 9)
        {
            if (Mathf.Abs(r2d2.velocity.y) <= 0.1f) eng._CptNbLandings++;
        }
            if (coll.gameObject.layer == 12 || coll.gameObject.layer == 9)
            {
                Rock rock = coll.gameObject.GetComponent<Rock>();
                if ((rock != null) && (rock.typeRock != Rock.rockMove.IMMOBILE))
                {
                    // Only a rock left of x = 0 moving left, or right of x = 0 moving right, sets
                    // bRockColl; leaving layer 12 or 9 clears it.
                    if ((rock.transform.position.x < 0f) && (rock.typeRock == Rock.rockMove.LEFT))
                    {
                        bRockColl = true;
                    }
                    else if ((rock.transform.position.x > 0f) && (rock.typeRock == Rock.rockMove.RIGHT))
                    {
                        bRockColl = true;
                    }

                }
            }
        
          
            // Walls, hooks and chains never crash the ship, and neither does any contact made when
            // the previous step's vertical speed was exactly 0.
            if (coll.gameObject.tag == "TagWallPlayer"
            || coll.gameObject.tag == "TagHooker"
            || coll.gameObject.tag == "TagChain"
            || coll.gameObject.tag == "TagLimitChain"
            || oldR2D2Vely == 0f)
            {
                if ((coll.gameObject.tag == "TagWallPlayer") && (oldR2D2Vely == 0f))
                    print("Landing... it  was close! with " + coll.gameObject.tag);
           
            return;
        }
        
        // Every other contact except layer 14 goes to Crash, which decides from the impact speed.
        if (coll.gameObject.layer != 14)
        {
            
            Crash();
        }
    }
    void OnCollisionExit2D(Collision2D coll)
    {
        if (coll.gameObject.layer == 12 || coll.gameObject.layer == 9)
        {
            bRockColl = false;
        }

    }
    void Crash()
    {
        // Impact strength is the previous step's vertical speed. At or below
        // valueLimitFromPercentChoc, only _bCrashing is cleared, which also ends a running red
        // blink.
        witnessChocVely = oldR2D2Vely;
       witnessChoc = Mathf.Abs(witnessChocVely);
            _bCrashing = false;
            if (witnessChoc > valueLimitFromPercentChoc)
            {
                _bCrashing = true;
                eng._CptNbHits++;

                // Shake strength is linear in impact, e.g. percentChoc 1 and an impact of 300 give
                // 300 / 150 = 2.
                CameraShake.Shake(percentChoc * (witnessChoc / VALUELIMITFORCRASH), 2f);
                // sound
                audioShipHit.PlayScheduled(0);
                // EjectAll, called below, overwrites these with the saved values, so the crash
                // blink lasts 0.2 s.
                lapsBlink = TIMELAPSBLINKCRASH;
                lapsBlinkSpeed = TIMELAPSBLINKCRASHSPEED;
                // Squared speed as a 0 to 1 fraction of the squared maxSpeed.
                _percentEject = Mathf.Clamp(r2d2.velocity.sqrMagnitude, 0f, maxSqrSpeed) / maxSqrSpeed;

                EjectAll();
            }
    }

	/// <summary>
	/// Drops every carried human at the ship's position. Each one becomes unpickable, its
	/// Rigidbody2D goes dynamic with rotation and speeds zeroed, it is detached from its parent and
	/// its slot is emptied. It also starts a 0.2 s blink.
	/// </summary>
	public void EjectAll()
	{
        float flip = 0.75f;
        lapsBlink = TIMELAPSBLINKSAVED;
        lapsBlinkSpeed = TIMELAPSBLINKSAVEDSPEED;
        Human2 h2;
        for (int incrihpr = 0; incrihpr != human2Picked.Length; incrihpr++)
        {
            if (human2Picked[incrihpr] != null)
            {
                h2 = human2Picked[incrihpr].GetComponent<Human2>();
                float corrective = 0f;
                float x, y;
                x = gameObject.transform.position.x;
                y = gameObject.transform.position.y;
                if (x > 20f)
                {
                    corrective = 1f;
                    flip = 1f;
                }
                else if (x < -20f)
                {
                    corrective = 1f;
                    flip = 1f;
                }
                human2Picked[incrihpr].transform.position = new Vector2(x, y);
                h2.bPickable = false;
                h2.rb2d.isKinematic = false;
                h2.rb2d.angularVelocity = 0f;
                h2.rb2d.inertia = 0f;
                h2.rb2d.rotation = 0f;
                h2.rb2d.velocity = Vector2.zero;
                human2Picked[incrihpr].transform.SetParent(null, false);
                if ((flip != 1f) && (corrective == 0f)) flip *= -1f;
                human2Picked[incrihpr] = null;
                // A bZ human only lowers Human2._nbHuman2ZC; any other human moves from the caught
                // count back to the alone-in-level count.
                if (!h2.bZ)
                {
                    h2.Eject();
                    Human2._nbHuman2CatchUp--;
                    Human2._nbHuman2AloneInLevel++;
                }
                else
                {
                    h2.Eject();
                    Human2._nbHuman2ZC--;
                }
            }
		}
	}
}
