/*
 * Pulses this sprite's material while newPlayer reports crashing (red) or scooping (blue). It
 * bounces a timer between 0 and 0.1 seconds and maps it onto the shader's _Intensity; in every
 * other state it resets to white at intensity 1.
 */
using UnityEngine;

public class ShipColorTint : MonoBehaviour
{
    public SpriteRenderer sr;
	/// <summary>
	/// Static, so every instance shares one timer and direction, and each extra tinted object
	/// advances _laps once more per frame.
	/// </summary>
	static float _dir = 0;
	public Material mat;
	static float _laps = 0;
	// Start is called before the first frame update
    void Start()
    {
		sr = gameObject.GetComponent<SpriteRenderer>();
		// sharedMaterial, so the SetColor and SetFloat calls below change every renderer using
		// this material, not only this sprite.
		mat = sr.sharedMaterial;
		_laps = 0;
		_dir = 1;
    }
	void OnEnable () {
		if(sr == null){
			sr = gameObject.GetComponent<SpriteRenderer>();
		}
		mat = sr.sharedMaterial;
	}
	// Update is called once per frame
	void Update()
	{
		// Crashing is tested first, so it wins when both flags are set.
		if(newPlayer._bCrashing ){
            // Ping-pong timer: it climbs from 0 to 0.1 in 0.1 s, then _dir flips and it falls
            // back. With _percentEject 0.5 the intensity peaks at 1+4*0.5=3.
            _laps+= Time.deltaTime * _dir;
            if(_laps<0){
                _dir = 1;
                _laps = 0;
            }else if(_laps>0.1f){
				_laps = 0.1f;
				_dir = -1;
			}

            mat.SetColor("_Color" , new Color(1,0,0,1));
            mat.SetFloat("_Intensity" , Mathf.Lerp(1 ,1+4*newPlayer._percentEject, _laps/0.1f));
        }else if(newPlayer._bScooping ){
			_laps+= Time.deltaTime * _dir;
            if(_laps<0){
                _dir = 1;
                _laps = 0;
            }else if(_laps>0.1f){
				_laps = 0.1f;
				_dir = -1;
			}
			mat.SetColor("_Color" , new Color(0,0,1,1));
            mat.SetFloat("_Intensity" , Mathf.Lerp(1 ,5, _laps/0.1f));
            
            
        }else{
            mat.SetColor("_Color" , new Color(1,1,1,1));
            mat.SetFloat("_Intensity" , 1 );
            _laps = 0;
        }
    }
}
