/*
 * Declares an empty component with no fields or methods.
 */
using LitJson;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FirstTimePurchaseReward : MonoBehaviour
{
}
