/*
 * Picks a random type from 1 to 4 at Start and shows the matching material. Once Fire is called,
 * it moves along Direction at Speed each frame and destroys itself after 10 seconds of flight.
 * Grid compares Type with Sphere.State to decide what a hit does.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    

    public Material Red, Blue, Green, Yellow;
    public float Speed;
    private bool isFired;
    public int Type;

    public Vector3 Direction = Vector3.zero;

    private float timmer = 10f;
    void Start()
    {

            
        Type = UnityEngine.Random.Range(1, 5);
        
        if(GetComponent<Renderer>().material)
        {
            if (Type == 1) { GetComponent<Renderer>().material = Blue; }
            if (Type == 2) { GetComponent<Renderer>().material = Red; }
            if (Type == 3) { GetComponent<Renderer>().material = Yellow; }
            if (Type == 4) { GetComponent<Renderer>().material = Green; }

        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isFired)
        {
            this.transform.position += Direction * Speed * Time.deltaTime;
            timmer -= Time.deltaTime;
            // The timer only runs after firing, so a projectile that is held but not yet fired
            // never expires.
            if (timmer < 0f)
            {
                GameObject.Destroy(this.gameObject);
            }
        }
    }

    public void Fire()
    {
        isFired = true;
    }

}
