/*
 * Holds one grid cell's colour state, its x and y grid coordinates, and its cluster number. State
 * 0 means empty, and the renderer is then hidden.
 */
using UnityEngine;

public class Sphere : MonoBehaviour
{
    public bool IsActive = true;
    public int State;
    public int ClusterNum;
    public int x;
    public int y;
    
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ChangeState(Material mat, int state)
    {        
        // The renderer is enabled first, so refilling an emptied cell with a non-zero state makes
        // it visible again.
        GetComponent<Renderer>().enabled = true;
        State = state;
        GetComponent<Renderer>().material = mat;
        if (State == 0)
        {
            IsActive = false;
            GetComponent<Renderer>().enabled = IsActive;
        }
    }

    public void Break()
    {
        this.State = 0;
        this.IsActive = false;
        GetComponent<Renderer>().enabled= IsActive;
    }
    
}
