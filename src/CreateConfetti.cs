/*
 * Spawns 100 confetti copies in a band about 650 units above the object named UICamera, spread
 * ±150 in x and -150 to +300 in y. It then destroys its own spawner, so this runs once per
 * instance.
 */
using UnityEngine;

public class CreateConfetti : MonoBehaviour
{
    public GameObject confettiObj;
    void Start()
    {
        var UICamera = GameObject.Find("UICamera");
        for (int i = 0; i < 100; ++i)
        {
            GameObject.Instantiate(confettiObj,
                                   new Vector3(UICamera.transform.position.x + Random.Range(-150f, 150f),
                                               UICamera.transform.position.y + 650 + Random.Range(-150f, 300f), 0),
                                   Quaternion.identity);
        }

        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
