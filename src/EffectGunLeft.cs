using UnityEngine;
using EnhancedUI.EnhancedScroller;

/// <summary>
/// Holds an array of particle groups; Start and Update do nothing.
/// </summary>
public class EffectGunLeft : MonoBehaviour
{
	public GameObject[] particleGroup;

	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{		

		
	}


}
