/*
 * Animates a medal Image with a state machine run from Update. externSpin starts SPIN, which
 * cycles sprIdle frames faster as percentSpeed climbs toward 3 on animCSpeed, while _ScrollY
 * scrolls from -1 to 0. After nbSpin loops it goes IDLE and calls Shine. Shine waits
 * waitB4ShineREF, then plays sprShine once. Touched works only in IDLE: it plays audioMedal and
 * the sprTouched frames, then calls engdebrief.btMedalShine. Update does nothing in WAIT_SPIN and
 * IDLE.
 */
using UnityEngine;
using UnityEngine.UI;
public class medalDebrief : MonoBehaviour
{
	public engineDebrief engdebrief;

	public Sprite[] sprIdle;
	public Sprite[] sprShine;
	public Sprite[] sprTouched;

	Image img;
	int idSpr;

	float percent;

	public AnimationCurve animCSpeed;
	float percentSpeed;
	float percentTouched;

	public enum FSM_MEDAL { WAIT_SPIN, SPIN, SHINE, IDLE, TOUCHED};
	public FSM_MEDAL fsm;
	public int nbSpin;
	public float waitB4ShineREF;
	float waitB4Shine;
	public float percentUVTarget;
	public int _MyFloatIDScrollY;
	public Material mat;
	public AudioSource audioMedal;

	void Start ()
	{
		mat = GetComponent<Image> ().material;
		_MyFloatIDScrollY = Shader.PropertyToID ("_ScrollY");
		percentUVTarget = -1;
		mat.SetFloat (_MyFloatIDScrollY, percentUVTarget);

		idSpr = 0;
		percent = 0;
		percentSpeed = 0;
		img = gameObject.GetComponent<Image> ();
		img.sprite = sprIdle[idSpr];

		nbSpin = 3;

		fsm = FSM_MEDAL.WAIT_SPIN;
	}

	void Update ()
	{
		switch (fsm)
		{
			case FSM_MEDAL.SPIN :
				percentSpeed += Time.deltaTime;
				if (percentSpeed >= 3)
				{
					percentSpeed = 3;
				}
				// percent adds curve speed per second. Each time it passes 1, one sprite advances
				// and the remainder is kept. A curve value of 10 at 0.016 s per frame adds 0.16,
				// so each sprite shows for about seven frames.
				percent += animCSpeed.Evaluate (percentSpeed) * Time.deltaTime;

				if (percent >= 1)
				{
					percent--;
					idSpr++;
					if (idSpr >= sprIdle.Length)
					{
						idSpr = 0;

						nbSpin--;
						if (nbSpin <= 0)
						{
							// IDLE must be set first, since Shine only acts from IDLE. The break
							// skips the sprite line, so the shine frame stays.
							fsm = FSM_MEDAL.IDLE;
							Shine ();
							break;
						}
					}
					img.sprite = sprIdle[idSpr];
				}
				//anim uv
				if (percentUVTarget < 0)
				{
					percentUVTarget += Time.deltaTime;
					if (percentUVTarget >= 0)
					{
						percentUVTarget = 0;
					}
					mat.SetFloat (_MyFloatIDScrollY, percentUVTarget);
				}
				break;
				
			case FSM_MEDAL.SHINE:
				if (waitB4Shine > 0)
				{
					waitB4Shine -= Time.deltaTime;
					if (waitB4Shine <= 0)
					{
						waitB4Shine = 0;
					}
					else
						break;
				}
				// The speed comes from percentSpeed as SPIN left it, capped at 3.
				percent += animCSpeed.Evaluate (percentSpeed) * Time.deltaTime;
				if (percent >= 1)
				{
					percent--;
					idSpr++;
					if (idSpr >= sprShine.Length)
					{
						idSpr = 0;
						fsm = FSM_MEDAL.IDLE;
					}
					// After the wrap, sprShine[0] remains as the resting frame.
					img.sprite = sprShine[idSpr];
				}
				break;
				
			case FSM_MEDAL.TOUCHED:
				// Touched frames run at a fixed 16 per second.
				percentTouched += Time.deltaTime * 16;
				if (percentTouched >= 1)
				{
					percentTouched--;
					idSpr++;
					if (idSpr >= sprTouched.Length)
					{
						idSpr = 0;
						img.sprite = sprIdle[idSpr];
						fsm = FSM_MEDAL.IDLE;

						engdebrief.btMedalShine ();
					}
					else
						img.sprite = sprTouched[idSpr];
				}
				break;
				
			default:
				break;
		}
	}

	public void Touched ()
	{
		if (fsm == FSM_MEDAL.IDLE)
		{
			// A start time of 0 is already past on the audio clock, so the sound plays at once.
			audioMedal.PlayScheduled (0);
			idSpr = 0;
			img.sprite = sprTouched[idSpr];
			fsm = FSM_MEDAL.TOUCHED;
		}
	}

	public void Shine ()
	{
		if (fsm == FSM_MEDAL.IDLE)
		{
			img.sprite = sprShine[idSpr];
			waitB4Shine = waitB4ShineREF;
			fsm = FSM_MEDAL.SHINE;
		}
	}

	public void externSpin ()
	{
		fsm = FSM_MEDAL.SPIN;
	}
}
