/*
 * Builds a GridDimX by GridDimY board of randomly coloured spheres, leaving the bottom row empty
 * with state 0, and flood-fills connected same-state cells into numbered clusters. Each frame it
 * tests the current projectile against every non-empty sphere. A same-state hit breaks that
 * sphere's whole cluster, while a different-state hit fills the empty cell below it with the
 * projectile's colour as a new cluster. m_Clusters is indexed by the ClusterNum stamped on each
 * sphere, so a cluster's number must equal its list position. m_VisitedCells is shared by every
 * flood fill and has to be cleared before one starts.
 */
using System.Collections.Generic;
using UnityEngine;

public class Grid : MonoBehaviour
{
    public int GridDimX = 15;
    public int GridDimY = 10;
    public float GridSpacing = 1.2f;
    public Material Red, Blue, Green, Yellow;

    public GameObject SpherePrefab;

    public Projectile projectile;
    public bool CalculatedCluster;

    private Sphere[,] m_Grid ;
    private bool[,] m_VisitedCells;
    private List<Cluster> m_Clusters;
    

    // Start is called before the first frame update
    void Start()
    {
        m_Grid = new Sphere[GridDimX, GridDimY];
        m_VisitedCells = new bool[GridDimX, GridDimY];

        Vector3 offset = Vector3.zero;
        // Shifts the board left by about half its width. With 15 columns and spacing 1.2,
        // GridDimX/2 is 7 by integer division, so the offset is -8.4. This must happen before
        // GenerateSpheres, because sphere positions add transform.position.
        offset.x = (-1f*((GridDimX/2)*GridSpacing));
        this.transform.position = offset;
        GenerateSpheres();
        

        // The list is created after the spheres exist and before GenerateClusters, which reads and
        // fills it.
        m_Clusters = new List<Cluster>();
        CalculatedCluster = false;
        GenerateClusters();
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < GridDimX; i++)
        {
            for (int j = 0; j < GridDimY; j++)
            {
                // Empty cells are skipped, so a projectile can only touch visible spheres.
                if (m_Grid[i, j].State != 0)
                    HandleCollisionPair(m_Grid[i, j], projectile);
            }
        }
    }

    void GenerateSpheres()
    {
        for (int i = 0; i < GridDimX; i++)
        {
            for (int j = 0; j < GridDimY; j++)
            {
                Vector3 pos = new Vector3(i * GridSpacing, j * GridSpacing, 0);
                GameObject sphere = Instantiate(SpherePrefab);
                sphere.transform.position = pos + transform.position;
                sphere.transform.parent = this.transform;
                m_Grid[i, j] = sphere.GetComponent<Sphere>();
                // The integer overload excludes the upper bound, so Choice is 1 to 4 and each
                // value maps to one material.
                int Choice = UnityEngine.Random.Range(1, 5);
                Material mat = Blue;
                if (Choice == 1) { mat = Blue; }
                if (Choice == 2) { mat = Red; }
                if (Choice == 3) { mat = Yellow; }
                if (Choice == 4) { mat = Green; }
                // The bottom row is forced to state 0 after its material is picked, so ChangeState
                // hides it. These empty cells are the slots that a different-colour hit can fill.
                if (j == 0) { Choice = 0; }
                sphere.GetComponent<Sphere>().x = i;
                sphere.GetComponent<Sphere>().y = j;
                sphere.GetComponent<Sphere>().ChangeState(mat, Choice);
            }
        }
    }

    void GenerateClusters()
    {
        ClearVisitedCells();

        IntVector2 nonVisitedCoord;
        int clusterIndex = 0;
        // Each pass starts a new cluster at the first unvisited non-empty cell in column-major
        // order. The flood fill marks that whole connected same-state region visited, so the next
        // search lands in a different region.
        while (FindNonVisitedCoord(out nonVisitedCoord))
        {
            // Existing clusters are reused when the list already holds this index, and new ones
            // are appended only as needed.
            if (clusterIndex >= m_Clusters.Count)
            {
                m_Clusters.Add(new Cluster());
                m_Clusters[clusterIndex].ClusterNum = clusterIndex;
            }

            AddSphereToCluster(nonVisitedCoord, m_Clusters[clusterIndex]);
            clusterIndex++;
        }
    }

    void ClearVisitedCells()
    {
        for (int i = 0; i < GridDimX; i++)
        {
            for (int j = 0; j < GridDimY; j++)
            {
                m_VisitedCells[i, j] = false;
            }
        }
    }

    bool FindNonVisitedCoord(out IntVector2 nonVisitedCoord)
    {
        for (int i = 0; i < GridDimX; i++)
        {
            for (int j = 0; j < GridDimY; j++)
            {
                bool isVisited = m_VisitedCells[i, j];
                if (m_Grid[i,j].State != 0)
                {
                    if (!isVisited)
                    {
                        nonVisitedCoord = new IntVector2(i, j);
                        return true;
                    }
                }
            }
        }
        nonVisitedCoord = new IntVector2(-1, -1);
        return false;
    }

    void AddSphereToCluster(IntVector2 coords, Cluster cluster)
    {
        // Out-of-range or already visited cells end the recursion.
        if (AreCoordsValid(coords) && !m_VisitedCells[coords.x, coords.y])
        {
            if (m_Grid[coords.x, coords.y].State != 0)
            {
                // A cell of another state is left unvisited, so a later search can start its own
                // cluster from it.
                if (cluster.CanBeAdded(m_Grid[coords.x, coords.y].State))
                {
                    m_VisitedCells[coords.x, coords.y] = true;
                    cluster.AddSphere(m_Grid[coords.x, coords.y]);

                    IntVector2 newCoords = new IntVector2(coords.x + 1, coords.y);
                    AddSphereToCluster(newCoords, cluster);

                    newCoords.Set(coords.x - 1, coords.y);
                    AddSphereToCluster(newCoords, cluster);

                    newCoords.Set(coords.x, coords.y + 1);
                    AddSphereToCluster(newCoords, cluster);

                    newCoords.Set(coords.x, coords.y - 1);
                    AddSphereToCluster(newCoords, cluster);
                }
            }
            else
            {
                // Empty cells are marked visited, so later searches and fills skip them.
                m_VisitedCells[coords.x, coords.y] = true;
            }
        }
    }

    bool AreCoordsValid(IntVector2 coords)
    {
        return (coords.x >= 0
            && coords.y >= 0
            && coords.x < m_Grid.GetLength(0)
            && coords.y < m_Grid.GetLength(1));
    }

    public void HandleCollisionPair(Sphere sphere, Projectile proj)
    {
        if (projectile)
        {
            float sqrDistance = (proj.transform.position - sphere.transform.position).sqrMagnitude;
            // Both spheres are treated as radius 0.5, so contact means a centre distance under
            // 1.0. The comparison is squared to avoid a square root.
            float radii = 0.5f*2f;

            if (sqrDistance < radii*radii)
            {
                // Neighbour Same COlour
                if (proj.Type == sphere.State)
                {
                    // Colour the same - Break Cluster
                    m_Clusters[sphere.ClusterNum].BreakCluster();
                }
                else// if Different Colour
                {
                    Vector3.Angle(sphere.transform.position, proj.transform.position);
                    IntVector2 newCoords;
                    // The target is the cell directly below the hit sphere, which is one row lower
                    // in y.
                    newCoords.x = sphere.x; newCoords.y = sphere.y - 1;
                    if (AreCoordsValid(newCoords))
                    {
                        // The cell is filled only if it is empty. An occupied or out-of-range cell
                        // leaves the board unchanged, but the projectile is still removed.
                        if (m_Grid[newCoords.x, newCoords.y].State == 0)
                        {
                            m_Clusters.Add(new Cluster());
                            // The new cluster is appended, so its number is its index, Count - 1.
                            m_Clusters[(m_Clusters.Count) - 1].ClusterNum = m_Clusters.Count - 1;
                            m_Grid[newCoords.x, newCoords.y].ChangeState((proj.GetComponent<Renderer>().material), proj.Type);
                            // Clearing the visited marks lets the fill from the new cell pull in
                            // any touching spheres of the same state. Those spheres are restamped
                            // with the new cluster number.
                            ClearVisitedCells();
                            AddSphereToCluster(newCoords, m_Clusters[(m_Clusters.Count) - 1]);
                            m_Grid[newCoords.x, newCoords.y].ClusterNum = m_Clusters.Count - 1;
                        }
                    }
                }
                // Destroy takes effect only at the end of the frame, so the projectile is first
                // moved far away to avoid further overlaps during the rest of this frame's loop.
                proj.transform.position = Vector3.one * 1000f;
                GameObject.Destroy(proj.gameObject);
            }
        } 
    }
}
