using UnityEngine;

/// <summary>
/// Manual helper: fills data in the inspector and calls Deserialize to check DeserializeBrief on a
/// game with mode 4.
/// </summary>
public class GameSerializationTest : MonoBehaviour {
    public string data;

    private Game testGame;

    // Use this for initialization
    void Start () {
        testGame = new Game();
        testGame.mode = 4;
    }

    public void Deserialize() {
        testGame.DeserializeBrief(data);
    }

    // Update is called once per frame
    void Update () {
		
	}
}
