/*
 * Plays the lion's swing when a mouse button is released, provided a hit is allowed and the
 * pointer is not over the restart button. The swing also starts the projectile launch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EduUtils.Events;

public class HedgehogLion : MonoBehaviour {

	public HedgehodProjectile projectile;
	public GameObject restartButton;
	public bool isHiting;
	public bool canHit;
	[ReadOnly]
	public bool mouseOnRestart;
	private Animator lionAnimator;

	void Start()
	{
		lionAnimator = gameObject.GetComponent<Animator>();
		restartButton.GetComponent<MouseEventSystem>().MouseEvent += doHover;
		MouseEventProccessor.Instance.captureMouseMouveEvents = true;
	}

		private void doHover(GameObject target, MouseEventType type)
		{
		// OVER sets the flag and only EXIT clears it, so pressing or releasing over the restart
		// button keeps it.
		if (type == MouseEventType.OVER)
		{
				mouseOnRestart = true;
		}
		else if (type == MouseEventType.EXIT)
		{
				mouseOnRestart = false;
		}
	}

	void Update ()
	{
		if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
		{
			if (canHit && !mouseOnRestart)
			{
				isHiting = true;
				// canHit stays false until HedgehodManager sets it again, and isHiting blocks the
				// reload button until ResetAnimation finishes.
				canHit = false;
				lionAnimator.Play("hitting_leu");
				StartCoroutine(ResetAnimation());
			}
		}
	}

	IEnumerator ResetAnimation ()
	{
		// The launch starts together with the swing, and both wait 1.05 s, so the projectile
		// leaves as the animation returns to idle.
		StartCoroutine(projectile.MoveProjectile());
		yield return new WaitForSeconds(1.05f);
		lionAnimator.Play("idle_leu");
		isHiting = false;
	}
}
