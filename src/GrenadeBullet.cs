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
        Dist = MaxDist;
    }

    void Disable()
    {

    }

    void Update()
    {
        this.transform.position += this.transform.forward * Speed * Time.deltaTime;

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
                Vector3 v3 = cols[i].transform.position - this.transform.position;

                v3.y = 0;

                Vector3 forceV = v3.normalized * bulletForce;

                cols[i].rigidbody.AddForceAtPosition(forceV, cols[i].transform.position, ForceMode.Impulse);


            }

            var h = cols[i].gameObject.GetCachedComponent<_Health>();

            if (h)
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
