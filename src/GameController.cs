/*
 * Close plays the select sound and fades to Top.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour {
	public void Close() {
		Belravio.AudioManager.Instance.PlaySE(Belravio.Audio.SE.se_select);
		Fade.LoadScene("Top");
	}
}
