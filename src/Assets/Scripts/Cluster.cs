/*
 * Groups spheres that share one colour state. The first non-zero state offered to CanBeAdded fixes
 * the cluster's state, AddSphere records a sphere and stamps it with this cluster's number, and
 * BreakCluster empties every recorded sphere.
 */
using System.Collections.Generic;
using UnityEngine;

public class Cluster : MonoBehaviour
{
    public int State;
    public int ClusterNum;
    public List<Sphere> m_Spheres ;

    void Start()
    {
       
    }

    public Cluster()
    {
        m_Spheres = new List<Sphere>();
    }

    // Update is called once per frame
    void Update()
    {
 
   }

    public void AddSphere(Sphere sphere)
    {
        m_Spheres.Add(sphere);
        sphere.ClusterNum = this.ClusterNum;
    }

    public bool CanBeAdded(int state)
    {
        // State 0 means unclaimed, so the first call claims it. For example, offering 2 and then 3
        // returns true and then false.
        if (State == 0)
        {
            State = state;
            return true;
        }
        else if (State == state)
        {
            return true;
        }
        return false;
    }

    public void BreakCluster()
    {
        for (int i = 0 ; i < m_Spheres.Count; i++)
        {
            m_Spheres[i].Break();
        }
    }
}
