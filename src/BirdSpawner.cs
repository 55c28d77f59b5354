/*
 * Spawns birds on a timer: every spawnRate seconds, unless stop is set, one copy of Birds appears
 * at a random height on the left or right edge, tweens across to the other edge and is destroyed
 * when its flight time is up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using EduUtils.Visual;

public class BirdSpawner : MonoBehaviour {

	public ObjectSequence Birds;
	[ReadOnly]
	public float moveDuration;
	public Transform sky;
	public float increasedVector;
	public float spawnRate;
	public bool stop;

	// Use this for initialization
	void Start () {
		StartCoroutine(SpawnBirds());
	}

	IEnumerator SpawnBirds()
	{
		while (true)
		{
			if (!stop)
			{
				int side = Random.Range(0, 2);

				// Flight time, 10 to 15 seconds, is also the bird's lifetime.
				moveDuration = Random.Range(10.0f, 15.0f);


				var spawnPosition = new Vector3((side == 0) ? -12f : 12f, Random.Range(4.0f, 15.0f));
				Transform currentBird = Instantiate(Birds.transform, spawnPosition, Quaternion.identity);
				currentBird.transform.SetParent(sky);

				if (side == 0)
				{
					currentBird.transform.Rotate(new Vector3(0, 180, 0));
				}

				currentBird.DOMoveX((side == 0) ? 12f : -12f, moveDuration).SetEase(Ease.Linear);

				Destroy(currentBird.gameObject, moveDuration);

			}

			yield return new WaitForSeconds(spawnRate);
		}
	}
}
