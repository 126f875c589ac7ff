/*
 * Runs the intermediate loading screen that shows between scenes. LoadScene stores the target
 * scene name in a static field and then opens the "Loading" scene. That scene's Start shows one
 * random artwork with a random tip and begins loading the stored scene asynchronously. While the
 * screen exists, ServiceData.isLoading is true and three indicators spin. When it is destroyed,
 * the flag is cleared and, if the player was kicked by another login, the Login scene is loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Loading : MonoBehaviour
{
    /// <summary>
    /// Artwork variants; tip must have an entry at every index used here, because both arrays are
    /// read with the same random index.
    /// </summary>
    public Image[] loading;
    public Text[] tip;
    public Image smallIndicator;
    public Image mediumIndicator;
    public Image largeIndicator;

    private Vector3 clockwise;
    private Vector3 counterClockwise;

    /// <summary>
    /// Static, so the value set by LoadScene survives the scene change into "Loading". It falls
    /// back to "Login" if LoadScene was never called.
    /// </summary>
    private static string scene = "Login";

    private void Awake()
    {
		ServiceData.isLoading = true;
    }

    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < loading.Length; i++)
        {
            loading[i].gameObject.SetActive(false);
        }

		// The upper bound is exclusive, so a length of 3 picks 0, 1 or 2.
		int index = Random.Range(0, loading.Length);
        loading[index].gameObject.SetActive(true);
        tip[index].text = GetTip();

		clockwise = new Vector3(0, 0, 5);
		counterClockwise = new Vector3(0, 0, -5);

        // Loads asynchronously so this screen stays visible and its indicators keep turning until
        // the target scene replaces it.
        SceneManager.LoadSceneAsync(scene);
    }

    private void FixedUpdate()
    {
        // Runs at the fixed timestep, so each indicator turns 5 degrees per step. The medium one
        // turns the opposite way to the other two.
        smallIndicator.rectTransform.Rotate(clockwise);
        mediumIndicator.rectTransform.Rotate(counterClockwise);
        largeIndicator.rectTransform.Rotate(clockwise);
    }

    private void OnDestroy()
    {
        ServiceData.isLoading = false;

        if (GameManager.Instance != null)
		{
			if (GameManager.Instance.isKickedByLoggedOtherPlayer)
			{
				SceneManager.LoadSceneAsync("Login");
			}
		}
    }
	 
	private string GetTip()
	{
        // Six localized tips; one is picked uniformly at random.
        string[] TIP = { Loading_Mapping.Instance.dataLanguage.tip0, Loading_Mapping.Instance.dataLanguage.tip1, Loading_Mapping.Instance.dataLanguage.tip2, Loading_Mapping.Instance.dataLanguage.tip3, Loading_Mapping.Instance.dataLanguage.tip4, Loading_Mapping.Instance.dataLanguage.tip5 };
		return TIP[Random.Range(0, TIP.Length)];
	}

	public static void LoadScene(string sceneToLoad)
	{
		scene = sceneToLoad;
		SceneManager.LoadScene("Loading");
	}
}
