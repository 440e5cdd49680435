using UnityEngine;

public class BossW : MonoBehaviour
{
    private float speed = 7f;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Moves toward negative x at 7 units/s. A negative speed sends it the other way.
        transform.Translate(-speed * Time.deltaTime, 0f, 0f);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // Only Immortal clones reverse when touching a Phone.
        if (col.tag == "Phone" && transform.name == "Immortal(Clone)")
        {
            speed = -7f;
        }
        if (col.transform.name == "DZ")
        {
            Destroy(gameObject);
        }
    }
}
