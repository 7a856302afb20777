using UnityEngine;

public class SpinnyScript : MonoBehaviour
{
    float Speed = 0.07f;


    // Use this for initialization
    void Start ()
    {

    }

    // Update is called once per frame
    void Update ()
    {
        gameObject.transform.Rotate(0, 0, (360 * Time.deltaTime) * Speed);

      

    }

}
