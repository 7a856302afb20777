using UnityEngine;

public class SpinnyCarScript : MonoBehaviour
{
    float Speed = 0.5f;


    // Use this for initialization
    void Start ()
    {

    }

    // Update is called once per frame
    void Update ()
    {
        gameObject.transform.Rotate(0, (360 * Time.deltaTime) * -Speed, 0);

      
    }

}
