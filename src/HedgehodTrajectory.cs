/*
 * Redraws a dotted preview of the launch path every frame while a mouse button is held and the
 * lion can hit.
 */
using System.Collections.Generic;
using UnityEngine;

public class HedgehodTrajectory : MonoBehaviour
{
	public HedgehogLion lion;
	public GameObject trajectoryDotPrefab;
	public float projectileX;
	public float projectileY;

	private static Vector2 gravity;
	private static Vector2 projectilInitialPosition;
	private Vector2 launchVelocity;
	private List<GameObject> dots = new List<GameObject> ();
	public float spaceBetweenDots;

	void Start ()
	{
		gravity = new Vector2 (0f, -10f);
		projectilInitialPosition = new Vector2(projectileX, projectileY);
	}

	void Update ()
	{
		// The last frame's dots are removed even when no new preview is drawn.
		for (int i = 0; i < dots.Count; i++) {
			Destroy (dots [i]);
		}
		dots.Clear ();

		if (!lion.canHit)
			return;

		if ((!Input.GetMouseButton(0) && !Input.GetMouseButton(1)))
			return;

		Vector3 mousePoint = Camera.main.ScreenToWorldPoint (Input.mousePosition);

		// Dot count depends on mouse height: floor(4.39*2)=8 plus mousePoint.y, so a mouse higher up
		// gives more dots.
		for(int i = 1; i < Mathf.Floor(Mathf.Abs(projectileY) * 2) + mousePoint.y; i++)
		{
			GameObject dot = Instantiate(trajectoryDotPrefab);
			dot.transform.position = CalculatePosition(spaceBetweenDots * i);
			dots.Add(dot);
		}
	}

	private static Vector2 CalculatePosition (float elapsedTime)
	{
		// Uses constant-acceleration motion, p0 + v·t + ½·g·t² with g = (0, -10) and v taken from
		// HedgehodProjectile.ProjectileVelocity, so dot i sits at time spaceBetweenDots·i.
		return gravity * elapsedTime * elapsedTime * 0.5f + HedgehodProjectile.ProjectileVelocity () * elapsedTime + projectilInitialPosition;
	}
}
