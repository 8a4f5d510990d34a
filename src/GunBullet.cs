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
        var cols = Physics.RaycastAll(tr.position, tr.forward, 10, enemyLayer);

        cols.ToList().ForEach(c =>
        {
            if (c.transform && c.distance < 1)
            {
                if (c.rigidbody)
                {
                    Vector3 v3 = base.transform.forward;

                    Vector3 forceV = v3 * bulletForce;

                    c.rigidbody.AddForceAtPosition(forceV, c.point, ForceMode.Impulse);
                }

                var h = c.transform.gameObject.GetCachedComponent<_Health>();

                if (h)
                {

                }

                _Spawner.Recovery(this.gameObject);
            }
        });
    }
}
