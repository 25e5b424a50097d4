/*
 * Bobs the pointer between local y +20 and −20 on a sine wave, about one cycle every 2.1 s.
 */
using UnityEngine;

public class TutorialPointer : MonoBehaviour
{

	Vector3 pos1 = new Vector3(0.0f, 20.0f, 0.0f);
	Vector3 pos2 = new Vector3(0.0f, -20.0f, 0.0f);

	float speed = 3.0f;

	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

		transform.localPosition = Vector3.Lerp(pos1, pos2, (Mathf.Sin(speed * Time.time) + 1.0f) / 2.0f);

	}
}
