using UnityEngine;

public class energySource : MonoBehaviour
{
    public bool bEnergyOn;
    public Transform tLimitShipDownLeft;
	public Transform tLimitShipUpRight;
	

    // Start is called before the first frame update
    void Start()
    {
        bEnergyOn = true;
		
		// Both named objects must exist in the scene, otherwise .transform throws.
		tLimitShipDownLeft = GameObject.Find("LimitDownLeftShip").transform;
		tLimitShipUpRight = GameObject.Find("LimitUpRightShip").transform;
		
		
    }

    // Update is called once per frame
    void Update()
    {
       // Moves up 20 units per second in local space, whatever the frame rate.
       transform.Translate(Vector2.up * Time.deltaTime * 20);
    }
}
