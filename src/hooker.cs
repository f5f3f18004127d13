/*
 * Controls a hook on a chain below the player. On enable it finds the player two levels up and
 * resets the chain links. Update picks one Grapin sprite from the hook's tilt. FixedUpdate adds a
 * small downward pull, and when the hook strays too far during play, it snaps hook and chain back
 * to the player and pushes the player away from where the hook was.
 */
using UnityEngine;

public class hooker : MonoBehaviour
{
    Rigidbody2D rb2d;
    public GameObject[] Grapin;
    public Transform tPlayer;
    public AudioSource audioGrab;
    public bool bGrabbing;
    bool bSleep;
    public float distBreak=1200f;

    public float oldSqrt;
    // Start is called before the first frame update
    void Start()
    {
        rb2d = gameObject.GetComponent<Rigidbody2D>();
        bGrabbing = false;
        oldSqrt = rb2d.velocity.sqrMagnitude;
    }

    private void OnEnable()
    {
        var tAnchorHandle = gameObject.transform.parent;    //tp/AnchorHandle/Hook
        tPlayer = tAnchorHandle.parent;        //tp
        foreach (Transform child in tAnchorHandle)
        {
            if (child.tag == "TagChain")
                child.localPosition = Vector3.zero;
        }
        audioGrab = gameObject.GetComponent<AudioSource>();
        audioGrab.PlayScheduled(0d);
        // Zero or negative inspector values fall back to 1600.
        if (distBreak <= 0f)
            distBreak = 1600f;
    }
    // Update is called once per frame
    void Update()
    {
        // Sprites stay fixed while the hook is nearly still or grabbing.
        if (bSleep || bGrabbing) return;
        // Each 3.75 degrees of z rotation selects a sprite index, centred at 3 and clamped to
        // 0..6. Angles near 360 are read as small negative ones.
        int idSprite = Mathf.Clamp(3 + Mathf.RoundToInt(Mathf.DeltaAngle(0f, gameObject.transform.eulerAngles.z) / 3.75f), 0, 6);
        for (int i = 0; i != Grapin.Length; i++)//change les sprites
        {
            if (i == idSprite)
                Grapin[i].SetActive(true);
            else
                Grapin[i].SetActive(false);
        }
    }

    void FixedUpdate()
    {
        if (engine._GameState != engine._GameSateFSM.Playing)
            return;
        // distBreak is compared with the squared distance, so 1600 means 40 units.
        if ((tPlayer.position - gameObject.transform.position).sqrMagnitude > distBreak)
        {
            Vector2 direction = (tPlayer.position - gameObject.transform.position).normalized;
            gameObject.transform.position = tPlayer.position;
            rb2d.velocity = Vector2.zero;
            foreach (Transform child in gameObject.transform.parent)
            {
                if (child.tag == "TagChain")
                {
                    child.position = tPlayer.position;
                    child.gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                }
            }
            // The impulse shrinks as distBreak grows: with the default of 1600 it is
            // 0.25*160000/1600 = 25.
            tPlayer.gameObject.GetComponent<Rigidbody2D>().AddForce((0.25f*(160000f/distBreak)) * direction, ForceMode2D.Impulse);
        }

        rb2d.AddForce(new Vector2(0f, -20f));
        // bSleep comes from this step's velocity, and Update reads it to stop sprite changes.
        if (rb2d.velocity.sqrMagnitude < 0.1f)
            bSleep = true;
        else
            bSleep = false;
        oldSqrt = rb2d.velocity.sqrMagnitude;
    }
}
