/*
 * Defines a component whose Start and Update bodies are empty, so it sets no text.
 */
using UnityEngine;
using UnityEngine.UI;
public class Splash_Mapping : MonoBehaviour
{

	void Start ()
    {
	}
	
	void Update ()
    {
		
	}
}
