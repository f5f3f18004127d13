/*
 * Pulls the body down with a large constant force each physics step, and stops horizontal motion
 * once it is more than 60 units from x=0.
 */
using UnityEngine;

public class grapinInLevel : MonoBehaviour
{
    Rigidbody2D rb2d;
    public GameObject[] Grapin;
    // Start is called before the first frame update
    void Start()
    {
        rb2d = gameObject.GetComponent<Rigidbody2D>();
    }

    void FixedUpdate()
    {
        rb2d.AddForce(new Vector2(0f, -20000f));
        if (gameObject.transform.position.x < -60 || gameObject.transform.position.x > 60)
            rb2d.velocity = new Vector2(0f, rb2d.velocity.y);
    }
}
