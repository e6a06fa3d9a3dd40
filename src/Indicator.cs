using UnityEngine;

public class Indicator : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		// Turns clockwise at 200 degrees per second, using scaled time, so it stops when timeScale
		// is 0.
		transform.localEulerAngles += new Vector3(0, 0, -200 * Time.deltaTime);
	}
}
