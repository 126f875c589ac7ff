using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// A gift slot: shows its image, swaps either the Image reference or its sprite, and opens the box
/// by turning on its animator.
/// </summary>
public class ZGift : MonoBehaviour {
	public Image imageGift;
	public GameObject giftBox;
	public Animator anim;
	public void ShowGift() {
		imageGift.enabled = true;
	}
	
  public void SetImage(Image gift) {
    imageGift= gift;
  }
  
  public void SetImage(Sprite gift){
    imageGift.sprite = gift;
  }
  
  public void OpenGift() {
    anim.enabled = true;
    giftBox.SetActive(true);  
  }
}
