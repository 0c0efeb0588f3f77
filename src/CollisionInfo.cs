/*
 * Plain data holder that pairs two 2D rigidbodies, rbA and rbB.
 */
using UnityEngine;

public class CollisionInfo
{
	public Rigidbody2D rbA;
	public Rigidbody2D rbB;
}
