/*
 * Drives one character of a 2D game through a state machine kept in human2St. The character may be
 * a human, a zombified human (bZ) or an animal (bAnimal). Every state change goes through
 * resetAllSetOne, which fires one animator trigger, clears the others and sets the collider, body
 * type, sprite visibility and pickable flag that the state needs. Update samples a fluid density
 * grid at the character's cell and moves to the next state once a clip finishes, while FixedUpdate
 * moves walkers along a span learned on landing and drops them into a fall. The trigger callbacks
 * handle landing, pickup, grabbing, hits and contact between characters, including a human turning
 * into a zombie, and update static tallies shared by every instance.
 */
using UnityEngine;

public class Human2 : MonoBehaviour
{
    /// <summary>
    /// Chosen in the Inspector. Start maps each value to one of the aoc override controllers before
    /// the first state call, and nothing else in this class reads it.
    /// </summary>
    public enum Animal2Type
    {
        OursBlanc = 0, Girafe, Cow, Panda, Deer, Kangaroo
    };
    public Transform prefabValueFeedback;
    /// <summary>
    /// tOnPlatform is the last layer-16 object landed on. bMsgBloodSent makes sure "msgBlooded"
    /// goes to it at most once per character, whichever death path runs first.
    /// </summary>
    public Transform tOnPlatform;    public bool                 bMsgBloodSent;

    /// <summary>
    /// Selects the animal branch of resetAllSetOne, which has no CatchUp or zombie states. Animals
    /// are caught only by the layer-20 grab and are refused by the layer 8/24 pickup.
    /// </summary>
    public bool     bAnimal = false;
    public Animal2Type  animal2Type;

    /// <summary>
    /// Static tallies shared by every instance; they outlive destroyed characters. Start adds to
    /// the two AloneInLevel counts. Pickups, grabs, deaths and bites then move a character from
    /// AloneInLevel into the matching CatchUp, Sprotch or Zombified count.
    /// </summary>
    public static int _nbHuman2CatchUp = 0;
    public static int _nbHuman2AloneInLevel = 0;
    public static int _nbHuman2Zombified = 0;
    public static int _nbHuman2Sprotch = 0;

    /// <summary>
    /// Grows by 5 each time a non-zombie human dies from a hard landing, a layer-20 hit or a fast
    /// layer-22 hit.
    /// </summary>
    public static float _malusTimeInSec = 0.0f;

    /// <summary>
    /// _nbHuman2ZC counts zombies picked up by a layer-8 object. _nbHuman2ZSprotch counts zombies
    /// destroyed after their second finished ZDeath.
    /// </summary>
    public static int _nbHuman2ZC = 0;
    public static int _nbHuman2ZSprotch = 0;

    public static int _nbAnimal2AloneInLevel = 0;
    public static int _nbAnimal2CatchUp = 0;

    /// <summary>
    /// Walking target in world x. VALUE_TARGETXIMPOSSIBLE marks "no target": in Run a character
    /// without a target turns toward tPlayer, and in ZWalk it stops steering.
    /// </summary>
    public float    targetX;
    /// <summary>
    /// Chance of opening a parachute, compared once per fall against Random.Range(0, 1). At 0 the
    /// parachute never opens; at 1 it always opens once the fall passes LIMIT_OPENPARACHUTE.
    /// </summary>
    public float    percentPara;
    /// <summary>
    /// Set once the parachute roll has been made, so the roll happens only once per fall. Both
    /// landing states clear it.
    /// </summary>
    public bool     bParachuteAlreadyChecked = false;
    public static float     VALUE_TARGETXIMPOSSIBLE = -2017.0f;
    /// <summary>
    /// Falling velocities are negative, so the parachute roll waits until the body falls faster
    /// than 19 units per second.
    /// </summary>
    public static float LIMIT_OPENPARACHUTE = -19.0f;

    /// <summary>
    /// Walking span learned when landing on a layer-16 object. x is clamped to [xmin, xmax], and y
    /// is interpolated from ydiagmin at xmin to ydiagmax at xmax. While xmin and xmax are both zero
    /// the character has no span and is neither moved nor clamped.
    /// </summary>
    public float    xmin = 0.0f, xmax = 0.0f, ydiagmin = 0.0f, ydiagmax = 0.0f;
    /// <summary>
    /// A landing whose previous vertical velocity is below -50 is fatal for a pickable human or
    /// zombie.
    /// </summary>
    public static float    LIMIT_SPROTCH = -50.0f;
    /// <summary>
    /// Base walking speed, drawn at init: 6 to 10 for humans and animals, 3 to 5.9 for zombies.
    /// FixedUpdate multiplies it by a per-state factor.
    /// </summary>
    private float   speed;

    /// <summary>
    /// True in the moving and walking states. False while hidden, dead, reviving or carried, which
    /// blocks pickup, grabbing and fatal landings.
    /// </summary>
    public bool     bPickable;

    /// <summary>
    /// Source of the density grid read in every Update through GridWidth, GridHeight and _dens. It
    /// must be assigned or Update throws.
    /// </summary>
    public useFluid fluid = null;
    
    public Rigidbody2D         rb2d;
    public BoxCollider2D       bc2d;

    /// <summary>
    /// bZ marks a zombie. bZAlreadySpawned grants one revival: the first finished ZDeath revives
    /// the zombie and sets the flag, and the next one destroys the character.
    /// </summary>
    public bool                 bZ = false;
    public bool                 bZAlreadySpawned = false;

    /// <summary>
    /// Vertical velocity saved at the end of each FixedUpdate. OnTriggerEnter2D tests this value
    /// rather than the current velocity, so the speed from the step before contact decides whether
    /// a landing is fatal.
    /// </summary>
    public float                oldR2D2Vely;

    /// <summary>
    /// Number of Eject or ZEject clip plays to wait through before falling. It is set to 1 or 2,
    /// since the integer Random.Range excludes its maximum.
    /// </summary>
    public int nbLoopAnimEject = 0;

    private SpriteRenderer spr;

    public AudioSource audioBlip;
    public AudioSource audioSprotchHuman;
    public AudioSource audioSprotchZombie;
    public AudioSource audioRaoulZombie;
    public AudioSource audioBiteZombie;
    public AudioSource audioYeah;
    public AudioSource audioYeahZombified;

    /// <summary>
    /// States with a Z prefix belong to zombies, and ACatchUp to a grabbed animal. CatchUp and
    /// ZCatchUp hide the character after a pickup. Death and ZDeath end in destruction or revival.
    /// </summary>
    public enum Human2Status
    {
        Init = 0, Run, RunScream, Help, CatchUp, Eject, FallFree, LandFromFallFree, Parachute,
        LandFromParachute, Death, ACatchUp, ZInit, ZRevival, ZDeath, ZEject, ZFallFree, ZHelp,
        ZRun, ZWalk, ZCatchUp
    }

    public Human2Status human2St = Human2Status.Init;

    public Transform tPlayer;

    public Animator animator;
    /// <summary>
    /// Trigger hashes computed once for all instances. resetAllSetOne compares its argument against
    /// them. The Init, CatchUp, ZInit and ZCatchUp hashes are never passed to SetTrigger; they only
    /// select a state block.
    /// </summary>
    private static int triggerRunHash
        = Animator.StringToHash("TriggerRun");
    private static int triggerDeathHash
        = Animator.StringToHash("TriggerDeath");
    private static int triggerEjectHash
        = Animator.StringToHash("TriggerEject");
    private static int triggerFallFreeHash 
        = Animator.StringToHash("TriggerFallFree");
    private static int triggerLandFreeHash 
        = Animator.StringToHash("TriggerLandFree");
    private static int triggerLandParachuteHash
        = Animator.StringToHash("TriggerLandParachute");
    private static int triggerFallParachuteHash
        = Animator.StringToHash("TriggerFallParachute");
    private static int triggerRunScreamHash
        = Animator.StringToHash("TriggerRunScream");
    private static int triggerHelpHash
        = Animator.StringToHash("TriggerHelp");
    private static int triggerCatchUpHash
        = Animator.StringToHash("TriggerCatchUp");
    private static int triggerInitHash
        = Animator.StringToHash("TriggerInit");

    private static int triggerZDeathHash
        = Animator.StringToHash("TriggerZDeath");
    private static int triggerZRunHash
        = Animator.StringToHash("TriggerZRun");
    private static int triggerZWalkHash
        = Animator.StringToHash("TriggerZWalk");
    private static int triggerZHelpHash
        = Animator.StringToHash("TriggerZHelp");
    private static int triggerZFallFree
        = Animator.StringToHash("TriggerZFallFree");
    private static int triggerZRevival
        = Animator.StringToHash("TriggerZRevival");
    private static int triggerZEjectHash
        = Animator.StringToHash("TriggerZEject");
    private static int triggerZCatchUpHash
        = Animator.StringToHash("TriggerZCatchUp");
    private static int triggerZInitHash
        = Animator.StringToHash("TriggerZInit");

    /// <summary>
    /// Fired only for animals, when a layer-20 object grabs them.
    /// </summary>
    private static int triggerAGrab
        = Animator.StringToHash("TriggerAGrab");

    /// <summary>
    /// One override controller per Animal2Type, assigned to the animator in Start when bAnimal is
    /// set.
    /// </summary>
    public AnimatorOverrideController   aocOursBlanc;
    public AnimatorOverrideController   aocGirafe;
    public AnimatorOverrideController   aocCow;
    public AnimatorOverrideController   aocPanda;
    public AnimatorOverrideController   aocDeer;
    public AnimatorOverrideController   aocKangaroo;

    /// <summary>
    /// Set by the ZInit case in Update just before the zombie starts falling. The ZDeath played on
    /// its first landing therefore sends no "msgBlooded", and that ZDeath clears the flag again.
    /// </summary>
    private bool    bDontBlood = false;

    /// <summary>
    /// True from an ejection until the character leaves a layer-8 trigger or the human branch moves
    /// it to any state other than Eject or ZEject. While it is set, the layer 8/24 pickup is
    /// refused.
    /// </summary>
    public bool     bEjecting = false;

    /// <summary>
    /// Single entry point for state changes. Given a trigger hash, it runs the block for that hash
    /// and calls ResetTrigger for every other trigger that has an else branch, so at most one of
    /// those stays pending. Each block sets collider, body type, sprite, bPickable and human2St
    /// together, so callers never set them one by one. A hash with no matching block only resets
    /// triggers and leaves human2St unchanged.
    /// </summary>
    public void resetAllSetOne(int one)
    {
        // The animal branch covers AGrab, Init, Run, Death, Eject, both falls, both landings,
        // RunScream and Help. CatchUp and every zombie hash match nothing here and only reset
        // triggers.
        if( bAnimal )
        {
            if (one == triggerAGrab)
            {
                animator.SetTrigger(triggerAGrab);
                // The collider is off and the body is kinematic and still, so once the caller
                // reparents the animal, the grabbing object's transform alone carries it.
                bc2d.enabled = false;
                rb2d.bodyType = RigidbodyType2D.Kinematic;
                rb2d.angularVelocity = 0;
                rb2d.inertia = 0;
                rb2d.rotation = 0;
                rb2d.velocity = Vector2.zero;
                spr.enabled = true;
                bPickable = false;
                human2St = Human2Status.ACatchUp;
            }
            else
            {
                animator.ResetTrigger(triggerAGrab);
            }

            if (one == triggerInitHash)
            {
                // Init keeps the character static, hidden and untouchable. The Init case in Update
                // moves it to FallFree on the next frame, which makes it visible and dynamic.
                bc2d.enabled = false;
                rb2d.bodyType = RigidbodyType2D.Static;
                spr.enabled = false;
                bPickable = false;

                human2St = Human2Status.Init;
                speed = Random.Range( 6.0f, 10.0f );
                spr.flipX = false;

                // Seeds the saved velocity so a landing check never reads a value from before
                // init. targetX starts with no target.
                oldR2D2Vely = rb2d.velocity.y;
                targetX = VALUE_TARGETXIMPOSSIBLE;
            }
            if (one == triggerRunHash)
            {
                animator.SetTrigger(triggerRunHash);
                bc2d.enabled = true;
                rb2d.bodyType = RigidbodyType2D.Kinematic;
                rb2d.angularVelocity = 0;
                rb2d.inertia = 0;
                rb2d.rotation = 0;
                rb2d.velocity = Vector2.zero;
                spr.enabled = true;
                bPickable = true;

                human2St = Human2Status.Run;

                // Restarts the layer's current animation at a random normalized time, so
                // characters that start running together do not move in step.
                AnimatorStateInfo info
                    = animator.GetCurrentAnimatorStateInfo(0);

                animator.Play(info.fullPathHash,
                    -1, Random.Range(0.0f, 1.0f));
            }
            else
            {
                animator.ResetTrigger(triggerRunHash);
            }
            if (one == triggerDeathHash)
            {
                animator.SetTrigger(triggerDeathHash);
                bc2d.enabled = false;
                rb2d.bodyType = RigidbodyType2D.Static;
                spr.enabled = true;
                bPickable = false;

                // The platform is told about this death only once; later deaths of the same
                // character send nothing.
                if (!bMsgBloodSent && tOnPlatform != null)
                {
                    bMsgBloodSent = true;
                    tOnPlatform.gameObject.SendMessage("msgBlooded");
                }

                human2St = Human2Status.Death;
            }
            else
            {
                animator.ResetTrigger(triggerDeathHash);
            }
            if (one == triggerEjectHash)
            {
                animator.SetTrigger(triggerEjectHash);
                bc2d.enabled = true;
                rb2d.bodyType = RigidbodyType2D.Dynamic;
                spr.enabled = true;
                bPickable = true;

                human2St = Human2Status.Eject;

                // Characters right of x = 20 are thrown toward the left instead of the right.
                float fFactor = 1.0f;

                if (gameObject.transform.position.x > 20)
                {
                    fFactor = -1.0f;
                }

                rb2d.angularVelocity = 0;
                rb2d.inertia = 0;
                rb2d.rotation = 0;
                rb2d.velocity = Vector2.zero;

                // Detaches from any parent. With worldPositionStays false, the local position,
                // rotation and scale are kept as world values.
                transform.SetParent(null, false);

                nbLoopAnimEject = Random.Range( 1, 3 );
                // Picks a point below and to the side of the character, and the impulse pushes
                // away from it, up and sideways. Example at x = 10 with both offsets 3: the point
                // is 3 down and 3 left, vDir is (3, 3), normalized about (0.707, 0.707), and the
                // impulse is about (124, 124).
                Vector3 vPointToEject = gameObject.transform.position
                    + Random.Range(2.0f,4.0f) * Vector3.down 
                    + Random.Range(2.0f,4.0f) * Vector3.left * fFactor;

                Vector3 vDir = rb2d.transform.position - vPointToEject;

                // Random.Range with equal bounds always returns 175, so every animal ejection has
                // the same strength.
                rb2d.AddForce( vDir.normalized 
                    * Random.Range(175.0f,175.0f), ForceMode2D.Impulse );


                // Drag is zeroed here and on a free landing because the parachute state raises it.
                rb2d.drag = 0.0f;
            }
            else
            {
                animator.ResetTrigger(triggerEjectHash);
            }
            if (one == triggerFallFreeHash)
            {
                animator.SetTrigger(triggerFallFreeHash);
                bc2d.enabled = true;
                rb2d.bodyType = RigidbodyType2D.Dynamic;
                spr.enabled = true;
                bPickable = true;

                human2St = Human2Status.FallFree;
            }
            else
            {
                animator.ResetTrigger(triggerFallFreeHash);
            }
            if (one == triggerLandFreeHash)
            {
                animator.SetTrigger(triggerLandFreeHash);
                bc2d.enabled = true;
                rb2d.bodyType = RigidbodyType2D.Kinematic;
                rb2d.angularVelocity = 0;
                rb2d.inertia = 0;
                rb2d.rotation = 0;
                rb2d.velocity = Vector2.zero;
                spr.enabled = true;
                bPickable = true;

                human2St = Human2Status.LandFromFallFree;

                rb2d.drag = 0.0f;
                // Clearing the flag lets the next free fall make a new parachute roll.
                bParachuteAlreadyChecked = false;
            }
            else
            {
                animator.ResetTrigger(triggerLandFreeHash);
            }
            if (one == triggerLandParachuteHash)
            {
                animator.SetTrigger(triggerLandParachuteHash);
                bc2d.enabled = true;
                rb2d.bodyType = RigidbodyType2D.Kinematic;
                rb2d.angularVelocity = 0;
                rb2d.inertia = 0;
                rb2d.rotation = 0;
                rb2d.velocity = Vector2.zero;
                spr.enabled = true;
                bPickable = true;

                human2St = Human2Status.LandFromParachute;

                bParachuteAlreadyChecked = false;
            }
            else
            {
                animator.ResetTrigger(triggerLandParachuteHash);
            }
            if (one == triggerFallParachuteHash)
            {
                animator.SetTrigger(triggerFallParachuteHash);
                bc2d.enabled = true;
                rb2d.bodyType = RigidbodyType2D.Dynamic;
                spr.enabled = true;
                bPickable = true;

                human2St = Human2Status.Parachute;
                // Drag between 0.8 and 1.2 slows the dynamic body while the parachute is open. A
                // later free landing or ejection sets it back to zero.
                rb2d.drag = Random.Range( 0.8f, 1.2f );
            }
            else
            {
                animator.ResetTrigger(triggerFallParachuteHash);
            }
            if (one == triggerRunScreamHash)
            {
                animator.SetTrigger(triggerRunScreamHash);
                bc2d.enabled = true;
                rb2d.bodyType = RigidbodyType2D.Kinematic;
                rb2d.angularVelocity = 0;
                rb2d.inertia = 0;
                rb2d.rotation = 0;
                rb2d.velocity = Vector2.zero;
                spr.enabled = true;
                bPickable = true;

                human2St = Human2Status.RunScream;

                AnimatorStateInfo info
                    = animator.GetCurrentAnimatorStateInfo(0);

                animator.Play(info.fullPathHash,
                    -1, Random.Range(0.0f, 1.0f));
            }
            else
            {
                animator.ResetTrigger(triggerRunScreamHash);
            }
            if (one == triggerHelpHash)
            {
                animator.SetTrigger(triggerHelpHash);
                bc2d.enabled = true;
                rb2d.bodyType = RigidbodyType2D.Kinematic;
                rb2d.angularVelocity = 0;
                rb2d.inertia = 0;
                rb2d.rotation = 0;
                rb2d.velocity = Vector2.zero;
                spr.enabled = true;
                bPickable = true;

                human2St = Human2Status.Help;
            }
            else
            {
                animator.ResetTrigger(triggerHelpHash);
            }
        }
        else
        {
            // This branch serves humans and zombies. It clears bEjecting in every block except
            // Eject and ZEject, so the pickup ban lasts only while the character is being thrown.
            if (one == triggerInitHash)
            {
                bEjecting = false;

                bc2d.enabled = false;
                rb2d.bodyType = RigidbodyType2D.Static;
                spr.enabled = false;
                bPickable = false;

                human2St = Human2Status.Init;
                speed = Random.Range(6.0f, 10.0f);
                spr.flipX = false;

                oldR2D2Vely = rb2d.velocity.y;
                targetX = VALUE_TARGETXIMPOSSIBLE;
            }
            if (one == triggerRunHash)
            {
                animator.SetTrigger(triggerRunHash);
                bEjecting = false;

                bc2d.enabled = true;
                rb2d.bodyType = RigidbodyType2D.Kinematic;
                rb2d.angularVelocity = 0;
                rb2d.inertia = 0;
                rb2d.rotation = 0;
                rb2d.velocity = Vector2.zero;
                spr.enabled = true;
                bPickable = true;

                human2St = Human2Status.Run;

                AnimatorStateInfo info
                    = animator.GetCurrentAnimatorStateInfo(0);

                animator.Play(info.fullPathHash,
                    -1, Random.Range(0.0f, 1.0f));
            }
            else
            {
                animator.ResetTrigger(triggerRunHash);
            }
            if (one == triggerDeathHash)
            {
                // For humans, "msgBlooded" goes only to a platform with a Rock component.
                // bMsgBloodSent is set either way, so no later death of this character tries
                // again.
                if(!bMsgBloodSent && tOnPlatform != null)
                {
                    bMsgBloodSent = true;
                    if (tOnPlatform.gameObject.GetComponent<Rock>() != null)
                    {
                        tOnPlatform.gameObject.SendMessage("msgBlooded");
                    }
                }

                animator.SetTrigger(triggerDeathHash);
                bEjecting = false;

                bc2d.enabled = false;
                rb2d.bodyType = RigidbodyType2D.Static;
                spr.enabled = true;
                bPickable = false;

                human2St = Human2Status.Death;
            }
            else
            {
                animator.ResetTrigger(triggerDeathHash);
            }
            if (one == triggerEjectHash)
            {
                animator.SetTrigger(triggerEjectHash);
                bEjecting = true;
                bc2d.enabled = true;
                rb2d.bodyType = RigidbodyType2D.Dynamic;
                spr.enabled = true;
                bPickable = true;

                human2St = Human2Status.Eject;
                
                float fFactor = 1.0f;

                if (gameObject.transform.position.x > 20)
                {
                    fFactor = -1.0f;
                }

                rb2d.angularVelocity = 0;
                rb2d.inertia = 0;
                rb2d.rotation = 0;
                rb2d.velocity = Vector2.zero;

                transform.SetParent(null, false);

                // Human ejections are weaker than animal ones: the point is 1 to 2 down and 2 to 3
                // to the side, and the impulse is 115 to 125. Example at x = 30, so fFactor is -1,
                // with offsets 1 and 2: the point is 1 down and 2 right, and vDir is (-2, 1). That
                // normalizes to about (-0.894, 0.447), and an impulse of 120 gives about (-107,
                // 54).
                nbLoopAnimEject = Random.Range(1, 3);
                Vector3 vPointToEject = gameObject.transform.position
                    + Random.Range(1.0f, 2.0f) * Vector3.down
                    + Random.Range(2.0f, 3.0f) * Vector3.left * fFactor;

                Vector3 vDir = rb2d.transform.position - vPointToEject;

                rb2d.AddForce(vDir.normalized
                    * Random.Range(115.0f, 125.0f), ForceMode2D.Impulse);


                rb2d.drag = 0.0f;
            }
            else
            {
                animator.ResetTrigger(triggerEjectHash);
            }
            if (one == triggerFallFreeHash)
            {
                animator.SetTrigger(triggerFallFreeHash);
                bEjecting = false;

                bc2d.enabled = true;
                rb2d.bodyType = RigidbodyType2D.Dynamic;
                spr.enabled = true;
                bPickable = true;

                human2St = Human2Status.FallFree;
            }
            else
            {
                animator.ResetTrigger(triggerFallFreeHash);
            }
            if (one == triggerLandFreeHash)
            {
                animator.SetTrigger(triggerLandFreeHash);
                bEjecting = false;

                bc2d.enabled = true;
                rb2d.bodyType = RigidbodyType2D.Kinematic;
                rb2d.angularVelocity = 0;
                rb2d.inertia = 0;
                rb2d.rotation = 0;
                rb2d.velocity = Vector2.zero;
                spr.enabled = true;
                bPickable = true;

                human2St = Human2Status.LandFromFallFree;

                rb2d.drag = 0.0f;
                bParachuteAlreadyChecked = false;
            }
            else
            {
                animator.ResetTrigger(triggerLandFreeHash);
            }
            if (one == triggerLandParachuteHash)
            {
                animator.SetTrigger(triggerLandParachuteHash);
                bEjecting = false;

                bc2d.enabled = true;
                rb2d.bodyType = RigidbodyType2D.Kinematic;
                rb2d.angularVelocity = 0;
                rb2d.inertia = 0;
                rb2d.rotation = 0;
                rb2d.velocity = Vector2.zero;
                spr.enabled = true;
                bPickable = true;

                human2St = Human2Status.LandFromParachute;

                bParachuteAlreadyChecked = false;
            }
            else
            {
                animator.ResetTrigger(triggerLandParachuteHash);
            }
            if (one == triggerFallParachuteHash)
            {
                animator.SetTrigger(triggerFallParachuteHash);
                bEjecting = false;

                bc2d.enabled = true;
                rb2d.bodyType = RigidbodyType2D.Dynamic;
                spr.enabled = true;
                bPickable = true;

                human2St = Human2Status.Parachute;
                rb2d.drag = Random.Range(0.8f, 1.2f);
            }
            else
            {
                animator.ResetTrigger(triggerFallParachuteHash);
            }
            if (one == triggerRunScreamHash)
            {
                animator.SetTrigger(triggerRunScreamHash);
                bEjecting = false;

                bc2d.enabled = true;
                rb2d.bodyType = RigidbodyType2D.Kinematic;
                rb2d.angularVelocity = 0;
                rb2d.inertia = 0;
                rb2d.rotation = 0;
                rb2d.velocity = Vector2.zero;
                spr.enabled = true;
                bPickable = true;

                human2St = Human2Status.RunScream;

                AnimatorStateInfo info
                    = animator.GetCurrentAnimatorStateInfo(0);

                animator.Play(info.fullPathHash,
                    -1, Random.Range(0.0f, 1.0f));
            }
            else
            {
                animator.ResetTrigger(triggerRunScreamHash);
            }
            if (one == triggerHelpHash)
            {
                animator.SetTrigger(triggerHelpHash);
                bEjecting = false;

                bc2d.enabled = true;
                rb2d.bodyType = RigidbodyType2D.Kinematic;
                rb2d.angularVelocity = 0;
                rb2d.inertia = 0;
                rb2d.rotation = 0;
                rb2d.velocity = Vector2.zero;
                spr.enabled = true;
                bPickable = true;

                human2St = Human2Status.Help;
            }
            else
            {
                animator.ResetTrigger(triggerHelpHash);
            }
            // CatchUp fires no animator trigger. The picked-up human just becomes static, hidden
            // and unpickable, which also makes OnTriggerEnter2D ignore it.
            if (one == triggerCatchUpHash)
            {
                bc2d.enabled = false;
                bEjecting = false;
                rb2d.bodyType = RigidbodyType2D.Static;
                spr.enabled = false;
                bPickable = false;

                human2St = Human2Status.CatchUp;
            }

            // Used for a character that starts as a zombie. It gets a slower speed than a human,
            // no target, and a fresh revival allowance.
            if (one == triggerZInitHash)
            {
                bc2d.enabled = false;
                rb2d.bodyType = RigidbodyType2D.Static;
                spr.enabled = false;
                bPickable = false;

                human2St = Human2Status.ZInit;
                speed = Random.Range(3.0f, 5.9f);
                spr.flipX = false;

                oldR2D2Vely = rb2d.velocity.y;
                targetX = VALUE_TARGETXIMPOSSIBLE;

                bZAlreadySpawned = false;
            }
            if (one == triggerZEjectHash)
            {
                animator.SetTrigger(triggerZEjectHash);
                bEjecting = true;
                bc2d.enabled = true;
                rb2d.bodyType = RigidbodyType2D.Dynamic;
                spr.enabled = true;
                bPickable = true;

                human2St = Human2Status.ZEject;

                float fFactor = 1.0f;

                if (gameObject.transform.position.x > 20)
                {
                    fFactor = -1.0f;
                }

                rb2d.angularVelocity = 0;
                rb2d.inertia = 0;
                rb2d.rotation = 0;
                rb2d.velocity = Vector2.zero;

                transform.SetParent(null, false);

                nbLoopAnimEject = Random.Range(1, 3);
                // Zombie ejection uses offsets of 1 to 3 on both axes and the same 115 to 125
                // impulse as humans.
                Vector3 vPointToEject = gameObject.transform.position
                    + Random.Range(1.0f, 3.0f) * Vector3.down
                    + Random.Range(1.0f, 3.0f) * Vector3.left * fFactor;

                Vector3 vDir = rb2d.transform.position - vPointToEject;

                rb2d.AddForce(vDir.normalized
                    * Random.Range(115.0f, 125.0f), ForceMode2D.Impulse );

                rb2d.drag = 0.0f;
                
            }
            else
            {
                animator.ResetTrigger(triggerZEjectHash);
            }
            if (one == triggerZDeathHash)
            {
                animator.SetTrigger(triggerZDeathHash);
                bEjecting = false;

                bc2d.enabled = false;
                rb2d.bodyType = RigidbodyType2D.Static;
                spr.enabled = true;
                bPickable = false;

                // When bDontBlood is set, this ZDeath skips the message and clears the flag.
                // bMsgBloodSent stays false, so a later death can still send it.
                if (!bMsgBloodSent && tOnPlatform != null)
                {
                    if(!bDontBlood)
                    {
                        bMsgBloodSent = true;
                        tOnPlatform.gameObject.SendMessage("msgBlooded");
                    }
                    else
                    {
                        bDontBlood = false;
                    }
                }

                human2St = Human2Status.ZDeath;
            }
            else
            {
                animator.ResetTrigger(triggerZDeathHash);
            }

            if (one == triggerZRunHash)
            {
                animator.SetTrigger(triggerZRunHash);
                bEjecting = false;

                bc2d.enabled = true;
                rb2d.bodyType = RigidbodyType2D.Kinematic;
                rb2d.angularVelocity = 0;
                rb2d.inertia = 0;
                rb2d.rotation = 0;
                rb2d.velocity = Vector2.zero;
                spr.enabled = true;
                bPickable = true;

                human2St = Human2Status.ZRun;

                AnimatorStateInfo info
                    = animator.GetCurrentAnimatorStateInfo(0);

                animator.Play(info.fullPathHash,
                    -1, Random.Range(0.0f, 1.0f));
            }
            else
            {
                animator.ResetTrigger(triggerZRunHash);
            }
            if (one == triggerZWalkHash)
            {
                animator.SetTrigger(triggerZWalkHash);
                bEjecting = false;

                bc2d.enabled = true;
                rb2d.bodyType = RigidbodyType2D.Kinematic;
                rb2d.angularVelocity = 0;
                rb2d.inertia = 0;
                rb2d.rotation = 0;
                rb2d.velocity = Vector2.zero;
                spr.enabled = true;
                bPickable = true;

                human2St = Human2Status.ZWalk;

                AnimatorStateInfo info
                    = animator.GetCurrentAnimatorStateInfo(0);

                animator.Play(info.fullPathHash,
                    -1, Random.Range(0.0f, 1.0f));
            }
            else
            {
                animator.ResetTrigger(triggerZWalkHash);
            }
            if (one == triggerZHelpHash)
            {
                animator.SetTrigger(triggerZHelpHash);
                bEjecting = false;

                bc2d.enabled = true;
                rb2d.bodyType = RigidbodyType2D.Kinematic;
                rb2d.angularVelocity = 0;
                rb2d.inertia = 0;
                rb2d.rotation = 0;
                rb2d.velocity = Vector2.zero;
                spr.enabled = true;
                bPickable = true;

                human2St = Human2Status.ZHelp;

                AnimatorStateInfo info
                    = animator.GetCurrentAnimatorStateInfo(0);

                animator.Play(info.fullPathHash,
                    -1, Random.Range(0.0f, 1.0f));
            }
            else
            {
                animator.ResetTrigger(triggerZHelpHash);
            }
            if (one == triggerZFallFree)
            {
                animator.SetTrigger(triggerZFallFree);
                bEjecting = false;

                bc2d.enabled = true;
                rb2d.bodyType = RigidbodyType2D.Dynamic;
                spr.enabled = true;
                bPickable = true;

                human2St = Human2Status.ZFallFree;
            }
            else
            {
                animator.ResetTrigger(triggerZFallFree);
            }
            // Reviving zombies are static, visible and unpickable. OnTriggerEnter2D ignores them
            // until the ZRevival case in Update moves them to ZWalk.
            if (one == triggerZRevival)
            {
                animator.SetTrigger(triggerZRevival);
                bEjecting = false;

                bc2d.enabled = false;
                rb2d.bodyType = RigidbodyType2D.Static;
                spr.enabled = true;
                bPickable = false;

                human2St = Human2Status.ZRevival;
            }
            else
            {
                animator.ResetTrigger(triggerZRevival);
            }
            if (one == triggerZCatchUpHash)
            {
                bc2d.enabled = false;
                bEjecting = false;
                rb2d.bodyType = RigidbodyType2D.Static;
                spr.enabled = false;
                bPickable = false;

                human2St = Human2Status.ZCatchUp;
            }
        }
    }

    /// <summary>
    /// Throws the character with the ejection that matches its kind. Animals use the human hash,
    /// which the animal branch also handles.
    /// </summary>
    public void Eject()
    {
        if(!bZ)
        {
            resetAllSetOne(triggerEjectHash);
        }
        else
        {
            resetAllSetOne(triggerZEjectHash);
        }
    }

    /// <summary>
    /// Components are cached before any resetAllSetOne call, since every state block touches spr,
    /// rb2d and bc2d. Animals and humans start in Init and are counted as alone in the level. A
    /// character that starts as a zombie starts in ZInit and is not counted.
    /// </summary>
    void Start()
    {
        // The override controller must be set after this lookup and before the first trigger is
        // fired.
        animator = GetComponent<Animator>();

        if( bAnimal )
        {
            switch( animal2Type )
            {
                case Animal2Type.OursBlanc:
                    animator.runtimeAnimatorController = aocOursBlanc;
                    break;
                case Animal2Type.Girafe:
                    animator.runtimeAnimatorController = aocGirafe;
                    break;
                case Animal2Type.Cow:
                    animator.runtimeAnimatorController = aocCow;
                    break;
                case Animal2Type.Deer:
                    animator.runtimeAnimatorController = aocDeer;
                    break;
                case Animal2Type.Kangaroo:
                    animator.runtimeAnimatorController = aocKangaroo;
                    break;
                case Animal2Type.Panda:
                    animator.runtimeAnimatorController = aocPanda;
                    break;
            }
        }

        spr = gameObject.GetComponent<SpriteRenderer>();
        rb2d = gameObject.GetComponent<Rigidbody2D>();
        bc2d = gameObject.GetComponent<BoxCollider2D>();
        bMsgBloodSent = false;

        if( bAnimal )
        {
            _nbAnimal2AloneInLevel += 1;
            resetAllSetOne(triggerInitHash);
        }
        else
        {
            if( !bZ )
            {
                _nbHuman2AloneInLevel += 1;
                resetAllSetOne(triggerInitHash);
            }
            else
            {
                resetAllSetOne(triggerZInitHash);
            }
        }

        bHumanInteraction = false;
    }

    /// <summary>
    /// Corners of the world box that maps onto the fluid grid. clampVelocityX also uses them to
    /// keep airborne characters within one unit of the box's left and right edges.
    /// </summary>
    public Transform    tLimitDownLeft, tLimitUpRight;
    /// <summary>
    /// Fluid density at the character's cell, refreshed in each Update. Above 0.25 a walker panics
    /// (Run to RunScream, ZWalk to ZRun); at or below 0.025 it calms down again.
    /// </summary>
    public float   witnessClra;
    /// <summary>
    /// Column and row of the fluid cell sampled this frame.
    /// </summary>
    public int     ifl, jfl;

    /// <summary>
    /// Set when two humans meet in OnTriggerEnter2D and cleared when the contact ends. While set,
    /// it blocks the Help state at span ends.
    /// </summary>
    public bool     bHumanInteraction = false;

    /// <summary>
    /// Cooldown in seconds before the character may turn again. Each turn sets 0.5 and Update
    /// counts it down, so it can go negative.
    /// </summary>
    public float    fLastTimeFlip;

    /// <summary>
    /// Reads the fluid, then handles state changes that depend on time, clips or density;
    /// FixedUpdate does the movement.
    /// </summary>
    void Update()    {
        // Skips characters whose sprite is on but off screen. Hidden states such as Init have the
        // sprite off, so they still run and can leave Init.
        if( spr.enabled && !spr.isVisible )        {
            return;
        }

        fLastTimeFlip -= Time.deltaTime;

        // Maps world x to a fluid grid column: the fraction of the way across the limit box times
        // GridWidth, rounded up, plus 2. For example, with GridWidth 64 and a position halfway
        // across, 32 + 2 = 34.
        ifl = Mathf.CeilToInt(fluid.GridWidth * (gameObject.transform.position.x 
            - tLimitDownLeft.position.x)
            / ((tLimitUpRight.position.x - tLimitDownLeft.position.x))) + 2;
        // Nudges the column by up to two cells toward the middle: one in the inner quarters, two in
        // the outer ones.
        if( ifl < fluid.GridWidth / 2 )
        {
            ifl += 1;
            if( ifl < fluid.GridWidth / 4 )
            {
                ifl += 1;
            }
        }
        else if( ifl > fluid.GridWidth / 2 )
        {
            ifl -= 1;
            if (ifl > fluid.GridWidth * 3 / 4)
            {
                ifl -= 1;
            }
        }

        // Rows use the same mapping on y, plus 4. Example with GridHeight 64 and the character a
        // quarter of the way up: 16 + 4 = 20.
        jfl = Mathf.CeilToInt(fluid.GridHeight * (gameObject.transform.position.y 
            - tLimitDownLeft.position.y)
            / ((tLimitUpRight.position.y - tLimitDownLeft.position.y))) + 4;

        witnessClra = 0.0f;

        // Reads density only inside GridWidth x GridHeight. The row stride is GridWidth + 2, which
        // matches a grid stored with one border cell on each side.
        if( ifl >= 0 && ifl < fluid.GridWidth 
            && jfl >= 0 && jfl < fluid.GridHeight )
        {
            int idCell = (ifl) + (fluid.GridWidth + 2) * (jfl);
            witnessClra = fluid._dens[idCell];
        }
        else
        {
            // Outside the grid the value grows with the row, so a character high above the grid
            // reads as dense. Example: with ifl out of range and jfl 30, the value is 0.01 + 0.3 =
            // 0.31, above the 0.25 panic threshold.
            witnessClra = 0.01f + 0.01f * jfl;
        }

        switch (human2St)
        {
            // Init lasts one Update: the character starts falling freely on the next frame it
            // runs.
            case Human2Status.Init:
                {
                    resetAllSetOne(triggerFallFreeHash);
                }
                break;

            // In FixedUpdate, flipX true means moving right. Facing is therefore set by which side
            // of the target the character is on, with a 0.2 dead zone. Dense fluid takes priority
            // and makes the character scream and turn away.
            case Human2Status.Run:
                {
                    if( witnessClra > 0.25f )
                    {
                        interactBetweenHumans( true );
                    }
                    else
                    if( targetX != VALUE_TARGETXIMPOSSIBLE
                        && fLastTimeFlip <= 0.0f )
                    {
                        if (gameObject.transform.position.x < targetX - 0.2f && !spr.flipX)
                        {
                            spr.flipX = true;
                            fLastTimeFlip = 0.5f;
                        }
                        else if (gameObject.transform.position.x >= targetX + 0.2f && spr.flipX)
                        {
                            spr.flipX = false;
                            fLastTimeFlip = 0.5f;
                        }
                    }
                    else
                    if( fLastTimeFlip <= 0.0f )
                    {

                        // Without a target, the character turns toward tPlayer with the same 0.2
                        // dead zone.
                        if (gameObject.transform.position.x < tPlayer.position.x - 0.2f && !spr.flipX)
                        {
                            spr.flipX = true;
                            fLastTimeFlip = 0.5f;
                        }
                        else if (gameObject.transform.position.x >= tPlayer.position.x + 0.2f && spr.flipX)
                        {
                            spr.flipX = false;
                            fLastTimeFlip = 0.5f;
                        }
                    }
                }
                break;

            case Human2Status.RunScream:
                {
                    // Returns to Run only once the fluid is calm and the RunScream clip has played
                    // through at least once.
                    if (witnessClra <= 0.025f
                        && animator.GetCurrentAnimatorStateInfo(0).IsName("RunScream")
                        && animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f )
                    {
                        resetAllSetOne(triggerRunHash);
                    }
                }
                break;

            case Human2Status.Help:
                {
                    // Help lasts one clip, then walking resumes.
                    if (animator.GetCurrentAnimatorStateInfo(0).IsName("Help")
                        && animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
                    {
                        resetAllSetOne(triggerRunHash);
                    }
                }
                break;

            case Human2Status.Eject:
                {
                    // nbLoopAnimEject goes down on each Update in which the Eject clip's
                    // normalizedTime is at least 1. The fall starts only once the count reaches
                    // zero and the body moves down faster than 0.5.
                    if( animator.GetCurrentAnimatorStateInfo(0).IsName("Eject") )
                    {
                        if( animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f )
                        {
                            nbLoopAnimEject -= 1;
                        }
                        
                    }
                    if( nbLoopAnimEject <= 0 && rb2d.velocity.y < -0.5f )
                    {
                        resetAllSetOne(triggerFallFreeHash);
                    }
                }
                break;
            case Human2Status.FallFree:
                {
                    // One roll per fall, made the first time the fall is faster than
                    // LIMIT_OPENPARACHUTE. Example with percentPara 0.3: a draw of 0.2 opens the
                    // parachute and a draw of 0.6 keeps falling freely. Either way no second roll
                    // comes.
                    if( !bParachuteAlreadyChecked )
                    {
                        if( rb2d.velocity.y < LIMIT_OPENPARACHUTE )
                        {
                            if (Random.Range(0.0f, 1.0f) < percentPara)
                            {
                                resetAllSetOne(triggerFallParachuteHash);
                            }
                            bParachuteAlreadyChecked = true;
                        }
                    }
                }
                break;
            case Human2Status.LandFromFallFree:
                {
                    // After the landing clip, the character starts walking on the span set when it
                    // landed.
                    if( animator.GetCurrentAnimatorStateInfo(0).IsName("LandFree")
                        && animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1 )
                    {
                        resetAllSetOne(triggerRunHash);
                    }
                }
                break;

            case Human2Status.LandFromParachute:
                {
                    if (animator.GetCurrentAnimatorStateInfo(0).IsName("LandParachute")
                        && animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
                    {
                        resetAllSetOne(triggerRunHash);
                    }
                }
                break;
            case Human2Status.Death:
                {
                    // A dead human or animal is destroyed once its death clip ends.
                    if (animator.GetCurrentAnimatorStateInfo(0).IsName("Death")
                        && animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
                    {
                        Destroy( gameObject );
                    }
                }
                break;

            case Human2Status.ZInit:
                {
                    // A zombie that starts in ZInit falls, and its landing plays ZDeath followed
                    // by its one revival. bDontBlood keeps that first landing from sending
                    // "msgBlooded" to the platform.
                    bDontBlood = true;
                    resetAllSetOne(triggerZFallFree);
                }
                break;
            case Human2Status.ZEject:
                {
                    // Same wait as Eject, counted on the ZEject clip, and ending in a zombie free
                    // fall.
                    if (animator.GetCurrentAnimatorStateInfo(0).IsName("ZEject"))
                    {
                        if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
                        {
                            nbLoopAnimEject -= 1;
                        }

                    }
                    if (nbLoopAnimEject <= 0 && rb2d.velocity.y < -0.5f)
                    {
                        resetAllSetOne(triggerZFallFree);
                    }
                }
                break;

            case Human2Status.ZWalk:
                {
                    // Steers toward targetX without a dead zone. Once the zombie already faces its
                    // target, a new target is drawn from [xmin, xmax] on each Update in which the
                    // cooldown is over.
                    if( witnessClra > 0.25f )
                    {
                        resetAllSetOne(triggerZRunHash);
                    }
                    else
                    if (targetX != VALUE_TARGETXIMPOSSIBLE
                        && fLastTimeFlip <= 0.0f )
                    {
                        if (gameObject.transform.position.x < targetX && !spr.flipX)
                        {
                            spr.flipX = true;
                            fLastTimeFlip = 0.5f;
                        }
                        else if (gameObject.transform.position.x > targetX && spr.flipX)
                        {
                            spr.flipX = false;
                            fLastTimeFlip = 0.5f;
                        }
                        else
                        {
                            targetX = Random.Range(xmin, xmax);
                        }
                    }
                }
                break;
            case Human2Status.ZRun:
                {
                    // A running zombie slows to walking when the fluid is calm. Otherwise it turns
                    // at each end of its span, 0.2 before reaching it.
                    if (witnessClra <= 0.025f)
                    {
                        resetAllSetOne(triggerZWalkHash);
                    }
                    else
                    if (fLastTimeFlip <= 0.0f)
                    {
                        if (gameObject.transform.position.x <= xmin + 0.2f && !spr.flipX)
                        {
                            spr.flipX = true;
                            fLastTimeFlip = 0.5f;
                        }
                        else if (gameObject.transform.position.x >= xmax - 0.2f && spr.flipX)
                        {
                            spr.flipX = false;
                            fLastTimeFlip = 0.5f;
                        }
                    }
                }
                break;
            case Human2Status.ZRevival:
                {
                    // The revived zombie walks once the revival clip ends.
                    if (animator.GetCurrentAnimatorStateInfo(0).IsName("ZRevival")
                        && animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
                    {
                        resetAllSetOne(triggerZWalkHash);
                    }
                }
                break;
            case Human2Status.ZDeath:
                {
                    if (animator.GetCurrentAnimatorStateInfo(0).IsName("ZDeath")
                        && animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
                    {
                        // The first finished ZDeath revives the zombie; any later one counts it
                        // and destroys it.
                        if( !bZAlreadySpawned )
                        {
                            bZAlreadySpawned = true;
                            resetAllSetOne(triggerZRevival);
                        }
                        else
                        {
                            _nbHuman2ZSprotch += 1;
                            Destroy(gameObject);
                        }
                    }
                }
                break;
            case Human2Status.ZHelp:
                {
                    // Order matters: the walk state is set first, so interactBetweenHumans lands
                    // in its ZWalk case and turns the zombie around.
                    if (animator.GetCurrentAnimatorStateInfo(0).IsName("ZHelp"))
                    {
                        if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
                        {
                            resetAllSetOne(triggerZWalkHash);
                            interactBetweenHumans( false );
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Moves walking characters along their span and damps airborne ones. Every walking case drops
    /// into a fall when the body moves down: RunScream and ZRun use a 0.05 threshold, Run and ZWalk
    /// use 0.5.
    /// </summary>
    void FixedUpdate()    {
        if( spr.enabled && !spr.isVisible )        {
            return;
        }

        switch (human2St)
        {
            case Human2Status.Init:
                break;
            case Human2Status.Run:
                {
                    if (rb2d.velocity.y < -0.5f)
                    {
                        resetAllSetOne( triggerFallFreeHash );
                    }
                    else
                    if (xmax != 0 || xmin != 0)    {
                        // Stops stepping within 0.5 of the player's x, but still snaps onto the
                        // span.
                        if( Mathf.Abs( gameObject.transform.position.x 
                            - tPlayer.position.x ) > 0.5f )
                        {
                            // Each physics tick moves speed × 4.5 × animator speed ×
                            // fixedDeltaTime. Example: speed 8, animator speed 1 and a 0.02 s step
                            // give 0.72 units.
                            gameObject.transform.Translate(
                                (spr.flipX ? Vector3.right : Vector3.left)
                                * (speed * 4.5f) 
                                * animator.GetCurrentAnimatorStateInfo(0).speed
                                * Time.fixedDeltaTime );
                        }

                        // Snaps onto the span line: x is clamped, and y is linear between ydiagmin
                        // and ydiagmax. Example with span 0 to 10, ydiagmin 2 and ydiagmax 4: x 5
                        // gives y 3, and x 12 is clamped to 10 with y 4. After a flat landing
                        // ydiagmin equals ydiagmax, so y stays constant.
                        gameObject.transform.position = new Vector2(
                            Mathf.Clamp( gameObject.transform.position.x, xmin, xmax ),
                            ydiagmin + (ydiagmax - ydiagmin) 
                            * (( Mathf.Clamp(gameObject.transform.position.x, xmin, xmax ) - xmin) / (xmax - xmin) ) );


                        // After clamping, x equals an end exactly. At an end, each tick has a 1 in
                        // 5 chance to call for help unless another human is in contact.
                        if( gameObject.transform.position.x == xmin 
                            || gameObject.transform.position.x == xmax )
                        {
                            if( Random.Range( 0, 5 ) == 0 && !bHumanInteraction )
                            {
                                resetAllSetOne(triggerHelpHash);
                            }
                        }
                    }
                }
                break;
            case Human2Status.RunScream:
                {
                    if (rb2d.velocity.y < -0.05f)
                    {
                        resetAllSetOne(triggerFallFreeHash);
                    }
                    else
                    if (xmax != 0 || xmin != 0)    {
                        if (Mathf.Abs(gameObject.transform.position.x
                            - tPlayer.position.x) > 0.5f)
                        {
                            // Screaming runners move at speed × 2 and never stop for help at span
                            // ends.
                            gameObject.transform.Translate(
                                (spr.flipX ? Vector3.right : Vector3.left)
                                * (speed * 2.0f)
                                * animator.GetCurrentAnimatorStateInfo(0).speed
                                * Time.fixedDeltaTime );
                        }

                        gameObject.transform.position = new Vector2(
                            Mathf.Clamp( gameObject.transform.position.x, xmin, xmax ),
                            ydiagmin + (ydiagmax - ydiagmin) 
                            * (( Mathf.Clamp(gameObject.transform.position.x,
                            xmin, xmax ) - xmin) / (xmax - xmin) ) );
                    }
                }
                break;
            case Human2Status.Eject:
                {
                    // Scales the vertical speed by (1 - fixedDeltaTime) each tick, about 0.98 with
                    // a 0.02 s step. clampVelocityX then eases the sideways speed.
                    rb2d.velocity = new Vector3(rb2d.velocity.x,
                        ( 1.0f - Time.fixedDeltaTime ) * rb2d.velocity.y, 0.0f);

                    clampVelocityX();
                }
                break;
            case Human2Status.FallFree:
                {
                    clampVelocityX();
                }
                break;
            case Human2Status.Parachute:
                {
                    clampVelocityX();
                }
                break;
            case Human2Status.ZEject:
                {
                    rb2d.velocity = new Vector3(rb2d.velocity.x,
                        (1.0f - Time.fixedDeltaTime) * rb2d.velocity.y, 0.0f);

                    clampVelocityX();
                }
                break;
            case Human2Status.ZFallFree:
                {
                    clampVelocityX();
                }
                break;
            case Human2Status.ZRun:
                {
                    if (rb2d.velocity.y < -0.05f)
                    {
                        resetAllSetOne(triggerZFallFree);
                    }
                    else
                    if (xmax != 0 || xmin != 0)
                    {
                        if (Mathf.Abs(gameObject.transform.position.x
                            - tPlayer.position.x) > 0.5f)
                        {
                            // Running zombies step at speed × 2.5; walking ones use 1.5 below.
                            gameObject.transform.Translate(
                                (spr.flipX ? Vector3.right : Vector3.left)
                                * (speed * 2.5f)
                                * animator.GetCurrentAnimatorStateInfo(0).speed
                                * Time.fixedDeltaTime);
                        }

                        gameObject.transform.position = new Vector2(
                            Mathf.Clamp(gameObject.transform.position.x, xmin, xmax),
                            ydiagmin + (ydiagmax - ydiagmin)
                            * ((Mathf.Clamp(gameObject.transform.position.x,
                            xmin, xmax) - xmin) / (xmax - xmin)));
                    }
                    // Zombies also pin the body itself to the span after moving, zeroing its x
                    // velocity at the ends.
                    clampX();
                }
                break;
            case Human2Status.ZWalk:
                {
                    if(rb2d.velocity.y < -0.5f)
                    {
                        resetAllSetOne(triggerZFallFree);
                    }
                    else
                    if (xmax != 0 || xmin != 0)
                    {
                        if (Mathf.Abs(gameObject.transform.position.x
                            - tPlayer.position.x) > 0.5f)
                        {
                            gameObject.transform.Translate(
                                (spr.flipX ? Vector3.right : Vector3.left)
                                * (speed * 1.5f)
                                * animator.GetCurrentAnimatorStateInfo(0).speed
                                * Time.fixedDeltaTime );
                        }

                        gameObject.transform.position = new Vector2(
                            Mathf.Clamp( gameObject.transform.position.x, xmin, xmax ),
                            ydiagmin + (ydiagmax - ydiagmin)
                            * ((Mathf.Clamp(gameObject.transform.position.x, 
                            xmin, xmax) - xmin) / (xmax - xmin)));
                    }
                    clampX();
                }
                break;
            case Human2Status.ZCatchUp:
                break;
        }
        // Saved after every case, so OnTriggerEnter2D sees the velocity from the last physics
        // step.
        oldR2D2Vely = rb2d.velocity.y;
    }

    /// <summary>
    /// Pins the body to the span ends and zeroes its x velocity there. A character with no span is
    /// left alone.
    /// </summary>
    public void clampX()
    {
        if (xmax == 0 && xmin == 0)
        {
            return;
        }

        if (transform.position.x <= xmin)
        {
            rb2d.velocity = new Vector3(0.0f, rb2d.velocity.y);
            rb2d.position = new Vector3(xmin, rb2d.position.y);
        }
        else
        if (transform.position.x >= xmax)
        {
            rb2d.velocity = new Vector3(0.0f, rb2d.velocity.y);
            rb2d.position = new Vector3(xmax, rb2d.position.y);
        }
    }

    /// <summary>
    /// Keeps airborne characters near the limit box. More than one unit outside, they are put back
    /// on the edge with no x velocity. Inside, x velocity eases toward zero by the fraction
    /// fixedDeltaTime × 0.75 per tick; example: 10 with a 0.02 s step becomes 9.85.
    /// </summary>
    public void clampVelocityX()
    {
        if (transform.position.x < tLimitDownLeft.position.x - 1.0f)
        {
            rb2d.velocity = new Vector3(0.0f, rb2d.velocity.y);
            rb2d.position = new Vector3(tLimitDownLeft.position.x, rb2d.position.y);
        }
        else
        if (transform.position.x > tLimitUpRight.position.x + 1.0f)
        {
            rb2d.velocity = new Vector3(0.0f, rb2d.velocity.y);
            rb2d.position = new Vector3(tLimitUpRight.position.x, rb2d.position.y);
        }
        else
        {
            Vector2 v2 = rb2d.velocity;
            v2.x = Mathf.Lerp(v2.x, 0.0f, Time.fixedDeltaTime * 0.75f );
            rb2d.velocity = v2;
        }
    }

    /// <summary>
    /// Reaction to a scare (true) or a calm encounter (false). Only Run, ZRun and ZWalk react;
    /// every other state ignores the call.
    /// </summary>
    public void interactBetweenHumans(bool bScreamingOrVomit)
    {
        switch( human2St )
        {
            case Human2Status.Run:
                if( bScreamingOrVomit )
                {
                    // A human screams, turns around and picks a target on the side it now faces:
                    // between xmin and its x when moving left, between its x and xmax when moving
                    // right. Example at x 4 on span 0 to 10, facing left after the flip: the
                    // target lies between 0 and 4.
                    resetAllSetOne( triggerRunScreamHash );
                    spr.flipX = !spr.flipX;
                    if (!spr.flipX)
                    {
                        targetX = Random.Range(xmin, gameObject.transform.position.x);
                    }
                    else
                    {
                        targetX = Random.Range(gameObject.transform.position.x, xmax);
                    }
                }
                else
                {
                    resetAllSetOne(triggerRunHash);
                    spr.flipX = !spr.flipX;
                    if (!spr.flipX)
                    {
                        targetX = Random.Range(xmin, gameObject.transform.position.x);
                    }
                    else
                    {
                        targetX = Random.Range(gameObject.transform.position.x, xmax);
                    }
                    // Only the calm turn starts the turning cooldown.
                    fLastTimeFlip = 0.5f;
                }
                break;

            case Human2Status.ZRun:
            case Human2Status.ZWalk:
                if (bScreamingOrVomit)
                {
                    // A scared zombie plays ZHelp with its growl and drops its target, so after
                    // ZHelp it walks without steering.
                    resetAllSetOne(triggerZHelpHash);
                    audioRaoulZombie.PlayScheduled(0.0f);
                    targetX = VALUE_TARGETXIMPOSSIBLE;
                }
                else
                {
                    resetAllSetOne(triggerZWalkHash);
                    spr.flipX = !spr.flipX;
                    // A calm zombie turns and, if it had a target, takes a new one in the half of
                    // the span it now faces. Example on span 0 to 10, facing left: the target lies
                    // between 0 and 5.
                    if( targetX != VALUE_TARGETXIMPOSSIBLE )
                    {
                        if (!spr.flipX)
                        {
                            targetX = Random.Range(xmin, (xmin + (xmax - xmin) / 2.0f));
                        }
                        else
                        {
                            targetX = Random.Range(xmin + (xmax - xmin) / 2.0f, xmax);
                        }
                        fLastTimeFlip = 0.5f;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Biting: a screaming human overlapping a zombie in ZHelp becomes a zombie itself. The
    /// counters move it from alone to zombified. Its ZDeath then revives it, because
    /// bZAlreadySpawned is still false for a former human.
    /// </summary>
    private void OnTriggerStay2D(Collider2D coll)
    {
        if (coll.gameObject.layer == 14)
        {
            if(!bZ && !bAnimal)
            {
                if( human2St == Human2Status.RunScream )
                {
                    Human2 h2 = coll.gameObject.GetComponent<Human2>();
                    if( h2.bZ && h2.human2St == Human2Status.ZHelp )
                    {
                        bZ = true;
                        _nbHuman2AloneInLevel -= 1;
                        _nbHuman2Zombified += 1;
                        audioBiteZombie.PlayScheduled(0.0f);
                        // The bite sound plays now and the splat one second later on the audio DSP
                        // clock.
                        audioSprotchHuman.PlayScheduled(AudioSettings.dspTime + 1.0);
                        resetAllSetOne(triggerZDeathHash);
                    }
                }
            }
            
        }
    }

    /// <summary>
    /// Leaving a layer-8 trigger ends the pickup ban of an ejection, so a thrown character can be
    /// caught only after it has left that trigger once.
    /// </summary>
    private void OnTriggerExit2D(Collider2D coll)
    {
        if (coll.gameObject.layer == 8)
        {
            if( bEjecting )
            {
                bEjecting = false;
            }
        }
        else
        if (coll.gameObject.layer == 14) //Human
        {
            bHumanInteraction = false;
        }
    }

    /// <summary>
    /// Dispatches on the other object's layer. Each branch returns, so one contact triggers at most
    /// one reaction.
    /// </summary>
    void OnTriggerEnter2D(Collider2D coll)
    {
        // Hidden, dead, reviving and carried characters ignore every contact.
        if (human2St == Human2Status.Init)
        {
            return;
        }
        if (human2St == Human2Status.CatchUp )
        {
            return;
        }
        if (human2St == Human2Status.Death )
        {
            return;
        }
        if (human2St == Human2Status.ACatchUp )
        {
            return;
        }

        if (human2St == Human2Status.ZInit)
        {
            return;
        }
        if (human2St == Human2Status.ZRevival)
        {
            return;
        }
        if (human2St == Human2Status.ZDeath)
        {
            return;
        }
        if (human2St == Human2Status.ZCatchUp )
        {
            return;
        }

        // Layer 9 stops a moving body dead; a static body is left alone.
        if (coll.gameObject.layer == 9)
        {
            if (rb2d.bodyType == RigidbodyType2D.Static)
            {
                return;
            }

            rb2d.velocity = Vector3.zero;

            return;
        }
        else
        if (coll.gameObject.layer == 16)
        {
            // Landing records the platform and flattens the span's y to the current height. A
            // diagonal span has to overwrite it below.
            tOnPlatform = coll.transform;

            ydiagmin = ydiagmax = gameObject.transform.position.y;

            // Landing faster than 50 down kills a human. Zombies die and still get their one
            // revival. Animals survive, take the platform bounds and land as below.
            if (oldR2D2Vely < LIMIT_SPROTCH && bPickable)
            {
                // Zombies go to ZDeath, which revives them once. Humans move from alone to Sprotch
                // and add 5 seconds to the malus.
                if (!bAnimal)
                {
                    //Hey, tu gicles!
                    if( !bZ )
                    {
                        resetAllSetOne(triggerDeathHash);
                        _nbHuman2Sprotch += 1;
                        _nbHuman2AloneInLevel -= 1;
                        _malusTimeInSec += 5.0f;
                        audioSprotchHuman.PlayScheduled( 0.0f );
                    }
                    else
                    {
                        resetAllSetOne(triggerZDeathHash);
                        audioSprotchZombie.PlayScheduled( 0.0f );
                    }
                }
                else
                {
                    // Animals take their span here, as in the landing code below. A Rock platform
                    // gives platformXMin and platformXMax. A diagonal Rock gives a 1.6-unit square
                    // centred on the animal, with y rising 1.6 from xmin to xmax. Anything else
                    // gives its collider bounds.
                    if (coll.gameObject.GetComponent<Rock>() != null)
                    {
                        if (coll.gameObject.GetComponent<Rock>().bPlatform)
                        {
                            xmax = coll.gameObject.GetComponent<Rock>().platformXMax;
                            xmin = coll.gameObject.GetComponent<Rock>().platformXMin;
                            if( bAnimal )
                            {
                                // Animals keep 5 units from each end. On a span narrower than 10
                                // the ends cross and are swapped. Example: 0 to 8 becomes 5 to 3,
                                // then 3 to 5.
                                xmax -= 5.0f;
                                xmin += 5.0f;
                                if( xmax < xmin )
                                {
                                    float f = xmax;
                                    xmax = xmin;
                                    xmin = f;
                                }
                            }
                        }
                        else
                        {
                            if (coll.gameObject.GetComponent<Rock>().bDiagUR)
                            {
                                ydiagmin = gameObject.transform.position.y - 0.8f;
                                ydiagmax = gameObject.transform.position.y + 0.8f;
                                xmin = gameObject.transform.position.x - 0.8f;
                                xmax = gameObject.transform.position.x + 0.8f;
                                // The centre of a span built around the current position is that
                                // position, so the character keeps its place up to rounding.
                                gameObject.transform.position = new Vector3(
                                    xmin + (xmax - xmin) * 0.5f,
                                    ydiagmin + (ydiagmax - ydiagmin) * 0.5f,
                                    gameObject.transform.position.z );
                            }
                            else if(coll.gameObject.GetComponent<Rock>().bDiagUL)
                            {
                                ydiagmin = gameObject.transform.position.y - 0.8f;
                                ydiagmax = gameObject.transform.position.y + 0.8f;
                                xmin = gameObject.transform.position.x - 0.8f;
                                xmax = gameObject.transform.position.x + 0.8f;
                                gameObject.transform.position = new Vector3(
                                    xmin + (xmax - xmin) * 0.5f,
                                    ydiagmin + (ydiagmax - ydiagmin) * 0.5f,
                                    gameObject.transform.position.z);
                            }
                            else
                            {
                                xmax = coll.gameObject.GetComponent<Collider2D>().bounds.max.x;
                                xmin = coll.gameObject.GetComponent<Collider2D>().bounds.min.x;
                                if (bAnimal)
                                {
                                    xmax -= 5.0f;
                                    xmin += 5.0f;
                                    if (xmax < xmin)
                                    {
                                        float f = xmax;
                                        xmax = xmin;
                                        xmin = f;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        xmax = coll.gameObject.GetComponent<Collider2D>().bounds.max.x;
                        xmin = coll.gameObject.GetComponent<Collider2D>().bounds.min.x;
                        if (bAnimal)
                        {
                            xmax -= 5.0f;
                            xmin += 5.0f;
                            if (xmax < xmin)
                            {
                                float f = xmax;
                                xmax = xmin;
                                xmin = f;
                            }
                        }
                    }
                }
                // Dead humans and zombies stop here. Animals go on to the landing logic with their
                // span already set.
                if (!bAnimal)
                    return;
            }

            // Only airborne or landing states take a new span and land. A walker touching another
            // layer-16 object keeps its span.
            if (human2St != Human2Status.Run   
                && human2St != Human2Status.RunScream  
                && human2St != Human2Status.Help 
                && human2St != Human2Status.ZRun
                && human2St != Human2Status.ZHelp
                && human2St != Human2Status.ZWalk
                )
            {
                if (coll.gameObject.GetComponent<Rock>() != null)
                {
                    if (coll.gameObject.GetComponent<Rock>().bPlatform)
                    {
                        xmax = coll.gameObject.GetComponent<Rock>().platformXMax;
                        xmin = coll.gameObject.GetComponent<Rock>().platformXMin;
                        if (bAnimal)
                        {
                            xmax -= 5.0f;
                            xmin += 5.0f;
                            if (xmax < xmin)
                            {
                                float f = xmax;
                                xmax = xmin;
                                xmin = f;
                            }
                        }
                    }
                    else
                    {
                        if (coll.gameObject.GetComponent<Rock>().bDiagUR)
                        {
                            ydiagmin = gameObject.transform.position.y - 0.8f;
                            ydiagmax = gameObject.transform.position.y + 0.8f;
                            xmin = gameObject.transform.position.x - 0.8f;
                            xmax = gameObject.transform.position.x + 0.8f;
                            gameObject.transform.position = new Vector3(
                                xmin + (xmax - xmin) * 0.5f,
                                ydiagmin + (ydiagmax - ydiagmin) * 0.5f,
                                gameObject.transform.position.z);
                        }
                        else if (coll.gameObject.GetComponent<Rock>().bDiagUL)
                        {
                            ydiagmin = gameObject.transform.position.y - 0.8f;
                            ydiagmax = gameObject.transform.position.y + 0.8f;
                            xmin = gameObject.transform.position.x - 0.8f;
                            xmax = gameObject.transform.position.x + 0.8f;
                            gameObject.transform.position = new Vector3(
                                xmin + (xmax - xmin) * 0.5f,
                                ydiagmin + (ydiagmax - ydiagmin) * 0.5f,
                                gameObject.transform.position.z);
                        }
                        else
                        {
                            xmax = coll.gameObject.GetComponent<Collider2D>().bounds.max.x;
                            xmin = coll.gameObject.GetComponent<Collider2D>().bounds.min.x;
                            if (bAnimal)
                            {
                                xmax -= 5.0f;
                                xmin += 5.0f;
                                if (xmax < xmin)
                                {
                                    float f = xmax;
                                    xmax = xmin;
                                    xmin = f;
                                }
                            }
                        }
                    }
                }
                else
                {
                    xmax = coll.gameObject.GetComponent<Collider2D>().bounds.max.x;
                    xmin = coll.gameObject.GetComponent<Collider2D>().bounds.min.x;
                    if (bAnimal)
                    {
                        xmax -= 5.0f;
                        xmin += 5.0f;
                        if (xmax < xmin)
                        {
                            float f = xmax;
                            xmax = xmin;
                            xmin = f;
                        }
                    }
                }
                // Landing picks the next state. A free fall lands, a parachute lands with its own
                // clip, and a zombie free fall plays ZDeath. Any other state, such as an Eject
                // still running, goes straight to walking.
                if (human2St == Human2Status.FallFree)
                {
                    resetAllSetOne(triggerLandFreeHash);
                }
                else if (human2St == Human2Status.ZFallFree)
                {
                    resetAllSetOne(triggerZDeathHash);
                }
                else if (human2St == Human2Status.Parachute)
                {
                    resetAllSetOne(triggerLandParachuteHash);
                }
                else
                {
                    if (!bZ)
                    {
                        resetAllSetOne(triggerRunHash);
                    }
                    else
                    {
                        resetAllSetOne(triggerZWalkHash);
                    }
                }
            }
            return;
        }
        else
        if (coll.gameObject.layer == 8 || coll.gameObject.layer == 24)
        {
            newPlayer player = coll.gameObject.GetComponent<newPlayer>();

            if( bPickable && !bAnimal && _nbHuman2CatchUp < player.human2Picked.Length && !bEjecting )
            {
                // Finds the first empty slot; if none before the last is empty, the last slot is
                // used.
                int idSlot = 0;
                for (; idSlot < player.human2Picked.Length-1; idSlot++ )
                {
                    if( player.human2Picked[idSlot] == null )
                    {
                        break;
                    }
                }

                // The slot is filled before the check below, so a zombie touching a layer-24
                // object takes a slot without being scored or hidden.
                player.human2Picked[idSlot] = gameObject;

                if( !bZ || coll.gameObject.layer != 24 )
                {
                    // Zombies score SCORE_ZOMBIEONBOARD and humans SCORE_HUMAN, each shown by a
                    // popup detached from any parent.
                    if( bZ )
                    {
                        _nbHuman2ZC += 1;
                        audioYeahZombified.pitch = Random.Range( 0.9f, 1.1f );
                        audioYeahZombified.PlayScheduled( 0.0f );
                        resetAllSetOne(triggerZCatchUpHash);

                        Transform vfb = Instantiate(prefabValueFeedback
                            , gameObject.transform.position
                            , Quaternion.identity );

                        vfb.gameObject.GetComponent<visualFeedBackPoints>().value
                            = (int)engine.SCORE_ZOMBIEONBOARD;
                        vfb.SetParent(null, false);
                    }
                    else
                    {
                        _nbHuman2CatchUp += 1;
                        _nbHuman2AloneInLevel -= 1;
                        audioYeah.pitch = Random.Range(1.1f, 1.3f);
                        audioYeah.PlayScheduled( 0.0f );
                        resetAllSetOne(triggerCatchUpHash);

                        Transform vfb = Instantiate(prefabValueFeedback
                            , gameObject.transform.position
                            , Quaternion.identity);

                        vfb.gameObject.GetComponent<visualFeedBackPoints>().value
                            = (int)engine.SCORE_HUMAN;
                        vfb.SetParent(null, false);
                    }

                    // Starts the player's scoop feedback. newPlayer._bScooping is static, so it is
                    // shared by all players.
                    player.lapsNext = 1.0f;
                    newPlayer._bScooping = true;
                    player.lapsBlink = newPlayer.TIMELAPSBLINKSCOOP;
                    player.lapsBlinkSpeed = newPlayer.TIMELAPSBLINKSCOOPSPEED;

                    audioBlip.PlayScheduled(0.0f);
                }
            }
            return;
        }
        else
        if (coll.gameObject.layer == 20)
        {
            newPlayer player = tPlayer.gameObject.GetComponent<newPlayer>();

            if (bPickable && bAnimal )
            {
                _nbAnimal2CatchUp += 1;
                _nbAnimal2AloneInLevel -= 1;

                resetAllSetOne(triggerAGrab);

                Transform vfb = Instantiate(prefabValueFeedback
                    , gameObject.transform.position
                    , Quaternion.identity);

                vfb.gameObject.GetComponent<visualFeedBackPoints>().value
                    = (int)engine.SCORE_ANIMAL;
                vfb.SetParent(null, false);

                player.lapsNext = 1.0f;
                newPlayer._bScooping = true;
                player.lapsBlink = newPlayer.TIMELAPSBLINKSCOOP;
                player.lapsBlinkSpeed = newPlayer.TIMELAPSBLINKSCOOPSPEED;

                // Reparents while keeping the world position, then places the animal 7 units below
                // the grabber in its local space.
                gameObject.transform.SetParent(coll.gameObject.transform, true);

                gameObject.transform.localPosition = Vector3.down * 7.0f;

                coll.gameObject.GetComponent<hooker>().bGrabbing = true;

                audioBlip.PlayScheduled(0.0f);
            }
            else
            {
                if (bPickable && !bAnimal)
                {
                    if( !bZ )
                    {
                        // Only walking humans die from this contact; falling or landing ones are
                        // unaffected. The -5 popup is flagged bTime to match the 5-second malus.
                        if( human2St == Human2Status.Help || human2St == Human2Status.Run
                            || human2St == Human2Status.RunScream )
                        {
                            resetAllSetOne(triggerDeathHash);
                            _nbHuman2Sprotch += 1;
                            _nbHuman2AloneInLevel -= 1;
                            _malusTimeInSec += 5.0f;

                            Transform vfb = Instantiate(prefabValueFeedback
                                , gameObject.transform.position
                                , Quaternion.identity );

                            vfb.gameObject.GetComponent<visualFeedBackPoints>().value
                                = -5;
                            vfb.SetParent(null, false);

                            vfb.gameObject.GetComponent<visualFeedBackPoints>().bTime = true;

                            audioSprotchHuman.PlayScheduled(0.0f);
                        }
                    }
                    else
                    {
                        // Walking zombies are crushed into ZDeath, which revives them once; the
                        // popup shows SCORE_ZOMBIESPROTCH.
                        if( human2St == Human2Status.ZWalk || human2St == Human2Status.ZRun
                            || human2St == Human2Status.ZHelp )
                        {
                            resetAllSetOne(triggerZDeathHash);

                            Transform vfb = Instantiate(prefabValueFeedback
                                , gameObject.transform.position
                                , Quaternion.identity);

                            vfb.gameObject.GetComponent<visualFeedBackPoints>().value
                                = (int)engine.SCORE_ZOMBIESPROTCH;
                            vfb.SetParent(null, false);

                            audioSprotchZombie.PlayScheduled( 0.0f );
                        }
                    }

                }
            }
            return;
        }
        else
        if (coll.gameObject.layer == 22)
        {
            // Layer 22 affects only walking states. A contact with no rigidbody, or one whose
            // squared speed is below 1, is a bump: from above it scares a non-zombie or calmly
            // turns a zombie, and from below it ejects. A faster one kills humans and zombies and
            // leaves animals alone.
            if (human2St == Human2Status.Help || human2St == Human2Status.Run
                || human2St == Human2Status.RunScream || human2St == Human2Status.ZWalk
                || human2St == Human2Status.ZRun || human2St == Human2Status.ZHelp)
            {
                Rigidbody2D rbOther = coll.gameObject.GetComponent<Rigidbody2D>();
                if (rbOther == null || rbOther.velocity.sqrMagnitude < 1.0f)
                {
                    if (coll.gameObject.transform.position.y > bc2d.bounds.center.y)
                    {
                        if (!bZ)
                        {
                            interactBetweenHumans(true);
                        }
                        else
                        {
                            interactBetweenHumans(false);
                        }
                    }
                    else
                    {
                        Eject();
                    }
                }
                else
                if (!bAnimal)
                {
                    if (!bZ)
                    {
                        resetAllSetOne(triggerDeathHash);
                        _nbHuman2Sprotch += 1;
                        _nbHuman2AloneInLevel -= 1;
                        _malusTimeInSec += 5.0f;

                        Transform vfb = Instantiate(prefabValueFeedback
                            , gameObject.transform.position
                            , Quaternion.identity);

                        vfb.gameObject.GetComponent<visualFeedBackPoints>().value
                            = -((int)engine.SCORE_HUMAN);
                        vfb.SetParent(null, false);
                    }
                    else
                    {
                        resetAllSetOne(triggerZDeathHash);

                        Transform vfb = Instantiate(prefabValueFeedback
                            , gameObject.transform.position
                            , Quaternion.identity);

                        vfb.gameObject.GetComponent<visualFeedBackPoints>().value
                            = (int)engine.SCORE_ZOMBIESPROTCH;
                        vfb.SetParent(null, false);
                    }
                }
            }
            return;
        }
        else
        if (coll.gameObject.layer == 14) //Humain
        {
            // Contact with another character. Meeting a zombie makes a running or walking zombie
            // turn away calmly and makes a running human panic. Meeting a human scares a running
            // or walking zombie into ZHelp, the state that lets a screaming human be bitten.
            Human2 h = coll.gameObject.GetComponent<Human2>();
            if (h.bZ)
            {
                if (bZ)
                {
                    if (human2St == Human2Status.ZRun || human2St == Human2Status.ZWalk)
                    {
                        interactBetweenHumans(false);
                        return;
                    }
                }
                if (human2St == Human2Status.Run)
                {
                    interactBetweenHumans( true );
                    return;
                }
            }
            else
            {
                if( bZ )
                {
                    if( human2St == Human2Status.ZRun || human2St == Human2Status.ZWalk )
                    {
                        interactBetweenHumans(true);
                        return;
                    }
                }
                // Otherwise the two turn apart once the cooldown allows: if they face the same way
                // only this one turns, and if they face opposite ways both turn. This one is sent
                // toward xmin and the other toward this one's xmax. bHumanInteraction then blocks
                // Help until the contact ends.
                if( fLastTimeFlip <= 0.0f )
                {
                    if ( spr.flipX == h.spr.flipX )
                    {
                        spr.flipX = !spr.flipX;
                        fLastTimeFlip = 0.5f;
                    }
                    else
                    {
                        spr.flipX = !spr.flipX;
                        h.spr.flipX = !h.spr.flipX;
                        fLastTimeFlip = 0.5f;
                    }

                    targetX = xmin;
                    h.targetX = xmax;

                    bHumanInteraction = true;
                }
            }
        }
    }
}
