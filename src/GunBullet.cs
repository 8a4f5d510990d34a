/*
 * Moves forward each frame and goes back to the pool after travelling MaxDist. Each physics step
 * it also casts a 10-unit ray ahead on the Enemy layer. For a hit closer than one unit, it pushes
 * the target along the bullet's direction and goes back to the pool.
 */
using UnityEngine;
using System.Linq;

public class GunBullet: SimpleBullet
{
    RaycastHit hitInfo;

    public float Speed = 1;

    public float Dist = 5;

    public float MaxDist = 5;

    private Transform tr;

    int enemyLayer = 1 << LayerMask.NameToLayer("Enemy");

    void OnEnable()
    {
        // The transform is cached on every enable, before Update and FixedUpdate read it.
        tr = this.transform;
        Dist = MaxDist;
    }

    void Update()
    {
        tr.position += tr.forward * Speed * Time.deltaTime;

        Dist -= Speed * Time.deltaTime;

        if (Dist < 0)
        {
            _Spawner.Recovery(this.gameObject);
        }
    }

    void FixedUpdate()
    {
        var hits = Physics.RaycastAll(tr.position, tr.forward, 10, enemyLayer);

        hits.ToList().ForEach(hit =>
        {
            if (hit.transform && hit.distance < 1)
            {
                if (hit.rigidbody)
                {
                    Vector3 pushDirection = base.transform.forward;

                    Vector3 force = pushDirection * bulletForce;

                    hit.rigidbody.AddForceAtPosition(force, hit.point, ForceMode.Impulse);
                }

                var health = hit.transform.gameObject.GetCachedComponent<_Health>();

                if (health)
                {

                }

                _Spawner.Recovery(this.gameObject);
            }
        });
    }
}
