/*
 * Blinks a red and a blue light, starting on blue, by activating one light's GameObject and
 * deactivating the other each time a self-growing timer climbs from 1 to 2.
 */
using UnityEngine;

public class SirenScript : MonoBehaviour {

    public Light RedLight;
    public Light BlueLight;
    private bool SwapLight;
    private float SwapTimer = 1;

    // Use this for initialization
    void Start ()
    {
        BlueLight.gameObject.SetActive(true);
        RedLight.gameObject.SetActive(false);
    }

    void SwapTheLight()
    {
        SwapLight = !SwapLight;
        if (SwapLight == true)
        {
            RedLight.gameObject.SetActive(true);
            BlueLight.gameObject.SetActive(false);
        }
        else if (SwapLight == false)
        {
            BlueLight.gameObject.SetActive(true);
            RedLight.gameObject.SetActive(false);
        }
        SwapTimer = 1;
    }
    // Update is called once per frame
    void Update () {

        // Each step adds in proportion to the current value, so going from 1 to 2 takes about ln
        // 2, roughly 0.69 seconds, per swap.
        SwapTimer += SwapTimer * Time.deltaTime;
        if (SwapTimer >= 2)
        {
            SwapTheLight();
        }

	}
}
