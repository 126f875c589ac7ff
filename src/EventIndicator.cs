using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Page dots for the events panel: one active-colour dot, the rest in the inactive colour.
/// </summary>
public class EventIndicator : MonoBehaviour {

	[HideInInspector]
	public int currentIndicator;

	public Color activeColor;
	public Color inactiveColor;
	public List<Image> indicatorList;

	private int maxCount;
	/// <summary>
	/// Grows the list by cloning the first dot as needed, but never destroys dots; extra ones are
	/// only hidden. An indicatorList with no entries makes the final color line index out of
	/// range. Paging always resets to the first dot.
	/// </summary>
	public void SetInfo(int number) {
		maxCount = indicatorList.Count;
		currentIndicator = 0;
		if (maxCount >= number) {
			for (int i = 0; i < maxCount; i++) {
				if (i < number) {
					indicatorList[i].gameObject.SetActive(true);
				}
				else {
					indicatorList[i].gameObject.SetActive(false);
				}
			}
		}
		else if (maxCount < number){
			for (int i = 0; i < number; i++) {
				if (i < maxCount) {
					indicatorList[i].gameObject.SetActive(true);
				}
				else {
					GameObject tmp = Instantiate(indicatorList[0].gameObject, Vector3.zero, Quaternion.identity) as GameObject;
					tmp.transform.parent = transform;
					tmp.transform.SetAsLastSibling();
					indicatorList.Add(tmp.GetComponent<Image>());
					indicatorList[i].gameObject.SetActive(true);
				}
			}
		}
		maxCount = number;
		for (int j = 0; j < maxCount; j++) {
			indicatorList[j].color = inactiveColor;
		}
		indicatorList[currentIndicator].color = activeColor;
	}

	/// <summary>
	/// Indices outside the current dot count are ignored.
	/// </summary>
	public void SetActive(int index) {
		if (index < 0 || index >= maxCount) {
			return;
		}
		indicatorList[currentIndicator].color = inactiveColor;
		indicatorList[index].color = activeColor;

		currentIndicator = index;
	}
}
