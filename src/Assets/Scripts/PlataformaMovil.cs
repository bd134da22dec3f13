using UnityEngine;

public class PlataformaMovil : MonoBehaviour
{
    private Rigidbody2D rb;

    private int dir = 0;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {

        // Bounces between local x -7 and 6; dir starts at 0, so the platform is still until it
        // crosses a bound.
        if (transform.localPosition.x < -7)
        {
            dir = -1;
        }
        else if (transform.localPosition.x > 6)
        {
            dir = 1;
        }
        // dir 1 moves along -right at 5 units per second, and dir -1 moves back.
        rb.MovePosition(transform.position + -transform.right * 5 * dir * Time.deltaTime);
    }
}
