/*
 * Reports gate and obstacle triggers to listeners and bounces off trampolines. The projectile is
 * launched with a velocity aimed from its fixed start point toward the mouse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EduUtils.Events;

public class HedgehodProjectile : MonoBehaviour
{
	private static float projectileX = -7.41f;
	private static float projectileY = -4.39f;
	private Rigidbody2D rb;

	public float jumpPower;

	public event UnityEngine.Events.UnityAction<HedgehodProjectile> ObstacleHit;
	public event UnityEngine.Events.UnityAction<HedgehodProjectile> GateHit;

	void Start ()
	{
		gameObject.AddComponent<ColliderEventSystem>().TriggerEntered += doTrigger;
		rb = gameObject.GetComponent<Rigidbody2D>();
	}
	private void doTrigger (ColliderEventSystem eventTarget, Collider2D other)
	{
		if (other.tag == "poarta") {
			Debug.Log("good");
			DispatchEventGateHit();
		}

		if (other.tag == "obstacle") {
			Debug.Log("bad");
			ResetRigidBody();
			DispatchEventObstacleHit();
		}

		if (other.tag == "trambulina")
		{
			// A trampoline reverses horizontal motion and replaces the vertical speed with
			// jumpPower.
			rb.velocity = new Vector2(-rb.velocity.x, jumpPower);
		}
	}

	private void DispatchEventGateHit()
	{
		if(GateHit != null)
			GateHit(this);
	}

	private void DispatchEventObstacleHit()
	{
		if(ObstacleHit != null)
			ObstacleHit(this);
	}

	public IEnumerator MoveProjectile ()
	{
		// The velocity is sampled when the coroutine starts and applied after 1.05 s, the same
		// wait HedgehogLion uses before going back to idle.
		Vector2 velocity = ProjectileVelocity ();
		yield return new WaitForSeconds(1.05f);
		rb.velocity = velocity;
	}

	public static Vector2 ProjectileVelocity ()
	{
		Vector3 mousePoint = Camera.main.ScreenToWorldPoint (Input.mousePosition);
		// Both start coordinates are negative, so adding their absolute values gives mouse minus
		// start position: a mouse at (0, 0) gives (7.41, 4.39).
		return new Vector2 (Mathf.Abs(projectileX) + mousePoint.x, Mathf.Abs(projectileY) + mousePoint.y);
	}

	public void ResetRigidBody()
	{
		gameObject.transform.localRotation = Quaternion.identity;
		gameObject.transform.position = new Vector2(projectileX, projectileY);
		rb.velocity = Vector2.zero;
		rb.constraints = RigidbodyConstraints2D.FreezePosition | RigidbodyConstraints2D.FreezeRotation;
		rb.constraints = RigidbodyConstraints2D.None;
	}
}
