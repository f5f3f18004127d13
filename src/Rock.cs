/*
 * Moves a rock sideways at 10 units per second in FixedUpdate, or leaves it still when it is
 * IMMOBILE. Once a moving rock passes 18 units beyond either limit transform, it wraps to the far
 * side. Start shows the normal sprite and puts still rocks on layer 16 and moving ones on layer
 * 12. msgBlooded swaps to the bloody sprite.
 */
using UnityEngine;

public class Rock : MonoBehaviour {

	public enum rockMove : int { IMMOBILE=0,LEFT=1, RIGHT=2 };
	public GameObject bloodyRock;
	public GameObject normalRock;
    public bool bPlatform=false;

    public float platformXMin;
    public float platformXMax;
    public bool bDiagUL;
    public bool bDiagUR;
    public rockMove typeRock;
	public Transform tLimitDownLeft;
	public Transform tLimitUpRight;
	// Use this for initialization
	void Start () {
		bloodyRock.SetActive(false);
		normalRock.SetActive(true);
		switch (typeRock)
		{   
			case rockMove.IMMOBILE:gameObject.layer = 16; break;
			case rockMove.LEFT:
			case rockMove.RIGHT:
			gameObject.layer = 12; break;
		}
	}
	void msgBlooded()
	{
		bloodyRock.SetActive(true);
		normalRock.SetActive(false);
	}
	void FixedUpdate () {
        Vector3 v3;
        switch (typeRock)
		{   
			case rockMove.IMMOBILE:
			break;
			case rockMove.LEFT:
			v3=transform.position;
			v3+=Vector3.left*1*10*Time.fixedDeltaTime;
			// E.g. with limits at x -100 and 100, a rock that reaches -118 jumps to 118.
			if (v3.x<=this.tLimitDownLeft.position.x-18)
			{
				v3.x=this.tLimitUpRight.position.x+18;
			}
			else
			if (v3.x>=this.tLimitUpRight.position.x+18)
			{
				v3.x=this.tLimitDownLeft.position.x-18;
			}
			transform.position = v3;
			break;
			case rockMove.RIGHT:
			v3=transform.position;
			v3+=Vector3.right*1*10*Time.fixedDeltaTime;
			if (v3.x<=this.tLimitDownLeft.position.x-18)
			{
				v3.x=this.tLimitUpRight.position.x+18;
			}
			else
			if (v3.x>=this.tLimitUpRight.position.x+18)
			{
				v3.x=this.tLimitDownLeft.position.x-18;
			}
			transform.position = v3;
			break;
		}
    }
}
