/*
 * Turns the launcher with A and D within ±TurnRange degrees about z. Once the cooldown has run out
 * and no projectile is held, it spawns one at (0, -4, 0), and on Space it fires it along the
 * launcher's facing. The fired projectile is handed to Grid.projectile, where Grid checks it for
 * hits each frame. Firing drops the held reference and restarts the cooldown.
 */
using UnityEngine;

public class Pointer : MonoBehaviour
{
    public float TurnSpeed = 20f;
    public float TurnRange = 60f;
    public float ProjectileSpeed = 40f;
    public float ProjectileCooldown = 1f;
    private float Cooldown = 1f;
    public GameObject ProjectilePrefab;
    public GameObject GridManager;

    bool hasProjectile = false;
    GameObject Projectile;

    Grid grid;
    void Start()
    {
        Cooldown = ProjectileCooldown;
        grid = GridManager.GetComponent<Grid>();
    }

    // Update is called once per frame
    void Update()
    {
        Turning();
        Spawning();
        Fireing();
    }

    void Turning()
    {
        float rotationValue = 0f;

        if (Input.GetKey(KeyCode.A))
        {
            rotationValue += TurnSpeed;
        }

        if (Input.GetKey(KeyCode.D))
        {
            rotationValue -= TurnSpeed;
        }

        // Euler z is reported from 0 to 360, so a left turn gives 0 to 60 and a right turn wraps
        // to 300 to 360. The two clamps below map, for example, 65 to 60 and 290 to -60, which the
        // rotation stores as 300.
        float rotationAngle = transform.rotation.eulerAngles.z + rotationValue*Time.deltaTime;
        if (rotationAngle > TurnRange && rotationAngle < 180f)
        {
            rotationAngle = TurnRange;
        }

        if (rotationAngle < 360f - TurnRange && rotationAngle > 180f)
        {
            rotationAngle = -TurnRange;
        }

        Quaternion q = Quaternion.Euler(0.0f, 0.0f, rotationAngle);
        this.transform.rotation = q;
    }

    void Spawning()
    {
        // The cooldown keeps falling while a projectile is held; only its being below zero
        // matters.
        Cooldown -= Time.deltaTime;
        if (Cooldown < 0f)
        {
            if (hasProjectile == false)
            {
                Projectile = Instantiate(ProjectilePrefab);
                Vector3 ProjectilePosition = Vector3.zero;
                ProjectilePosition.x = 0f;
                ProjectilePosition.y = -4f;
                ProjectilePosition.z = 0f;
                Projectile.transform.position = ProjectilePosition;
                hasProjectile = true;
            }
        }
       
    }

    void Fireing()
    {
        
        if (Input.GetKey(KeyCode.Space))
        {
            if (hasProjectile)
            {
                Projectile Proj = Projectile.GetComponent<Projectile>();
                Proj.Speed = ProjectileSpeed;
                Proj.Direction.z = 0f;
                // An angle of 0 aims straight up at (0, 1). A positive z rotation, from A, tilts
                // the direction toward negative x, so 30 degrees gives about (-0.5, 0.866). The
                // vector has unit length, so Speed is in units per second.
                Proj.Direction.y = Mathf.Cos( transform.rotation.eulerAngles.z/180f * Mathf.PI);
                Proj.Direction.x = -1f*Mathf.Sin(transform.rotation.eulerAngles.z / 180f * Mathf.PI);
                Proj.Fire();
                Projectile = null;
                hasProjectile = false;
                Cooldown = ProjectileCooldown;

                grid.projectile = Proj;

            }
        }
    }
}
