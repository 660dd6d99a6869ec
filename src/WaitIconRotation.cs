using UnityEngine;

public class WaitIconRotation : MonoBehaviour
{

    private float timer;
    public float DegreesCount = 12;
    public float Timer = 0.025f;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.unscaledDeltaTime;

        // Subtracting the step keeps the leftover time: 12 degrees every 0.025 s is about 480
        // degrees a second, frame-rate independent.
        while (timer >= Timer)
        {
            timer -= Timer;
            transform.Rotate(Vector3.forward, DegreesCount);
        }
    }
}
