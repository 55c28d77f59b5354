using UnityEngine;

/// <summary>
/// The texture offset is taken from Time.time rather than stepped by deltaTime, so after a stop it
/// resumes at the current time, not where it paused.
/// </summary>
public class BgRepeater : MonoBehaviour {


	public float speed;
	Vector2 offset;
	public bool stop;

	// Update is called once per frame
	void Update()
	{
		if (!stop)
		{
			offset = new Vector2(0, Time.time * -speed);
			GetComponent<Renderer>().material.mainTextureOffset = offset;
		}
	}
}
