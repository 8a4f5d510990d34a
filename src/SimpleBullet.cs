/*
 * Base of the physical bullets: the push a bullet gives the rigidbody it hits.
 */
using UnityEngine;

public class SimpleBullet : MonoBehaviour
{
	public float bulletForce = 10f;
}
