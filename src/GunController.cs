/*
 * Turns the gun toward the mouse and, on a left click inside the allowed angle range, launches a
 * bullet with a random look from origin.
 */
using UnityEngine;
using EduUtils.Visual;

public class GunController : MonoBehaviour
{
	public ObjectSequence Bullet;
	public Transform origin;
	public float vel;
	public float maxTop;
	public float minBottom;
	public bool canShoot = true;

	void Update ()
	{
		Vector3 difference = Camera.main.WorldToScreenPoint(transform.position);
		difference = Input.mousePosition - difference;
		// The angle is measured in screen space and runs from -180 to 180 degrees, with 0 pointing
		// right and 90 straight up; outside minBottom..maxTop the gun keeps its last rotation and
		// clicks are ignored.
		float rotZ = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;

		if (rotZ >= minBottom && rotZ <= maxTop)
		{
			transform.rotation = Quaternion.AngleAxis(rotZ, Vector3.forward);

			if (Input.GetMouseButtonDown(0) && canShoot)
			{
				SpawnBullet(difference);
			}
		}


	}

	private void SpawnBullet(Vector3 direction)
	{
		ObjectSequence nbullet = Instantiate(Bullet, origin.position, Quaternion.identity);
		nbullet.setRandomCurrentChildIndex();
		Geom.launchObj(nbullet.gameObject, origin.position, direction, vel);
	}
}
