/*
 * Flies straight ahead at Speed until almost all of MaxDist is used up. It then pushes every
 * rigidbody on the Enemy layer within AttackingRange away from itself, returns itself to the pool
 * and spawns an explosion.
 */
using UnityEngine;

public class GrenadeBullet: SimpleBullet
{
    public GameObject ExplosionPrefab;

    public float AttackingRange = 10;

    private float planeHeight;

    public float Speed = 10;

    public float Dist = 5;

    public float MaxDist = 5;

    int enemyLayer = 1 << LayerMask.NameToLayer("Enemy");

    void OnEnable()
    {
        // Resetting here lets a pooled grenade fly its full range again each time it is reused.
        Dist = MaxDist;
    }

    void Disable()
    {

    }

    void Update()
    {
        this.transform.position += this.transform.forward * Speed * Time.deltaTime;

        // The range left shrinks by the distance moved, and once less than one unit remains the
        // grenade bursts.
        Dist -= Speed * Time.deltaTime;

        // Hit
        if (Dist < 1)
        {
            HitSphere();
        }
    }

    void HitSphere()
    {
        Collider[] cols = Physics.OverlapSphere(transform.position, AttackingRange, enemyLayer);

        for (int i = 0; i < cols.Length; i++)
        {
            if (cols[i].rigidbody)
            {
                Vector3 pushDirection = cols[i].transform.position - this.transform.position;

                // Zeroing y keeps the push horizontal, so an enemy straight above the centre gets
                // a zero vector and no push.
                pushDirection.y = 0;

                Vector3 force = pushDirection.normalized * bulletForce;

                cols[i].rigidbody.AddForceAtPosition(force, cols[i].transform.position, ForceMode.Impulse);


            }

            var health = cols[i].gameObject.GetCachedComponent<_Health>();

            if (health)
            {

            }
        }

        _Spawner.Recovery(this.gameObject);

        if (ExplosionPrefab)
        {
            _Spawner.Spawn(ExplosionPrefab, transform.position, Quaternion.identity);
        }

    }
}
