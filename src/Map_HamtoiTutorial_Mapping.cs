using UnityEngine;

/// <summary>
/// Has no labels. Start and Update are empty, so this component changes nothing at runtime.
/// </summary>
public class Map_HamtoiTutorial_Mapping : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
