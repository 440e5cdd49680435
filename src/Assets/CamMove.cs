using UnityEngine;

public class CamMove : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // The rest of this frame still runs once the camera is stopped.
        if (PlayerMove.Playerdead)
        {
            Stop();
        }
        Transform player = GameObject.Find("Player").transform;
        // z = -10 keeps the camera in front of the 2D scene.
        transform.position = new Vector3(player.position.x, player.position.y, -10);
    }

    public void Stop()
    {
        enabled = false;
    }
}
