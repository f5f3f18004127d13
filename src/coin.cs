/*
 * A collectible coin that, while bAI is set, drifts through the play area by following the density
 * field of the linked useFluid grid, and is caught when a 2D trigger first touches it. A catch
 * raises the shared static gold or silver counter, plays the blip, hides the coin and disables its
 * collider, updates the catching newPlayer, and spawns a score feedback object. The coin is
 * destroyed once the blip has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class coin : MonoBehaviour
{
    public Transform prefabValueFeedback;
    public enum cType
    {
        GOLD,
        SILVER
    }
    public cType type = cType.GOLD;

    public static int _nbSilverCatch, _nbGoldCatch;

    public Transform tLimitDownLeft;
	public Transform tLimitUpRight;
    public useFluid fluid;
    public AudioSource audioBlip;
    public bool bAI=false;

    bool bCatchAlready;
    // Start is called before the first frame update
    public void Start()
    {
        bCatchAlready = false;
    }

    // Update is called once per frame
    public void Update()
    {
        if (!bAI)
            return;

        // Maps world x linearly onto grid columns between the two limit transforms; with GridWidth
        // 64 a coin at the midpoint gives 32, then columns left of centre shift one step right
        // (two in the outer quarter) and columns right of centre shift left.
        int xx = Mathf.CeilToInt(fluid.GridWidth * (gameObject.transform.position.x - tLimitDownLeft.position.x) / (tLimitUpRight.position.x - tLimitDownLeft.position.x));
        if (xx < (fluid.GridWidth / 2))
        {
            xx += 1;
            if (xx < (fluid.GridWidth / 4))
                xx += 1;
        }
        else
        if (xx > (fluid.GridWidth / 2))
        {
            xx -= 1;
            if (xx > (fluid.GridWidth * 3 / 4))
                xx -= 1;
        }
        // Uses the same mapping for rows, minus one so the top limit gives GridHeight - 1.
        int yy = Mathf.CeilToInt(fluid.GridHeight * (gameObject.transform.position.y - tLimitDownLeft.position.y) / (tLimitUpRight.position.y - tLimitDownLeft.position.y)) - 1;

        float density=0f,densityRight=0f;
        // Cells within 3 of any edge are skipped, leaving density at 0 so the coin does not move.
        if (((xx >= 3) && (xx < (fluid.GridWidth - 3))) && ((yy >= 3) && (yy < (fluid.GridHeight - 3))))
        {
            // Rows in _dens are GridWidth + 2 entries apart.
            int i = xx + (fluid.GridWidth + 2) * yy;
            density = fluid._dens[i];
            densityRight = fluid._dens[i+1];
        }
        if(density >= 0.025f)
        {
            // Each axis steps 0.25 × clamp(1500 × density × deltaTime, 0, random 4..6); density
            // 0.05 at deltaTime 0.02 gives 1.5, so 0.375 units toward the denser neighbour.
            gameObject.transform.Translate(((densityRight >= density) ? Vector3.right : Vector3.left) * (0.25f)*Mathf.Clamp((1500.0f* density)*Time.deltaTime, 0,Random.Range(4f,6f)));
            gameObject.transform.Translate(Vector3.up * (0.25f)*Mathf.Clamp((1500.0f* density)*Time.deltaTime, 0, Random.Range(4f, 6f)));
 
            gameObject.transform.position = new Vector2(
				Mathf.Clamp(transform.position.x,tLimitDownLeft.position.x+12,tLimitUpRight.position.x - 12),
				Mathf.Clamp(transform.position.y,tLimitDownLeft.position.y+10,tLimitUpRight.position.y - 10)
			);
        }

    }

    // Collision rencontre joueur
    void OnTriggerEnter2D(Collider2D coll)
    {
        // Stops a second count while the coin stays alive for the blip.
        if (!bCatchAlready)
        {
            if (type == cType.GOLD)
                _nbGoldCatch++;
            else
                _nbSilverCatch++;
            bCatchAlready = true;
            
            audioBlip.PlayScheduled(0.0d);
			
			bAI = false;
			gameObject.GetComponent<SpriteRenderer>().enabled = false; // hide image
			gameObject.GetComponent<CapsuleCollider2D>().enabled = false;

            newPlayer player = coll.gameObject.GetComponent<newPlayer>();
            if (player == null)
                player = coll.gameObject.transform.parent.parent.GetComponent<newPlayer>();
            if (player != null) // raz 
            {
                player.lapsNext = 1.0f; // griser temps prochain tir
                newPlayer._bScooping = true; // la tête est dedans
                player.lapsBlink = newPlayer.TIMELAPSBLINKSCOOP; // logo check catch
                player.lapsBlinkSpeed = newPlayer.TIMELAPSBLINKSCOOPSPEED;// logo check catch
            }


            Transform t=GameObject.Instantiate(prefabValueFeedback, gameObject.transform.position, Quaternion.identity);
            t.gameObject.GetComponent<visualFeedBackPoints>().value = (int)engine.SCORE_GOLDCOIN;
            t.SetParent(null, false);
            StartCoroutine(waitBlipBeforeDestroy());
        }
    }
    IEnumerator waitBlipBeforeDestroy()
    {
        while (audioBlip.isPlaying)
            yield return null;
        Destroy(gameObject);
    }
}
