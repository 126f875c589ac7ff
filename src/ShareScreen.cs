/*
 * When enabled, waits half a second, then has the reward capture the screen.
 */
using UnityEngine;
using System.Collections;

public class ShareScreen : MonoBehaviour {
	public DoubleReward reward;

	void OnEnable () {
		StartCoroutine(StartCapture());
	}
	
	IEnumerator StartCapture () {
		yield return new WaitForSeconds(0.5f);
		reward.CaptureScreen();
	}
}
