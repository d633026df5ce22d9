/*
 * Parses the object's name as a level number and unlocks the button when the saved levelUnlock is
 * at least that number; levelUnlock 4 opens levels 1 to 4. Locked buttons hide their text and
 * stars.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockLevel : MonoBehaviour {

	void Awake()
	{
		int levelNumber = int.Parse(gameObject.name);
		
		if (PlayerPrefs.GetInt("levelUnlock") >= levelNumber)
		{
			transform.Find("Lock").gameObject.SetActive(false);
			transform.Find("Text").gameObject.SetActive(true);
			GetComponent<Button>().interactable = true;
		}
		else
		{
			 
			transform.Find("Text").gameObject.SetActive(false);
			transform.Find("star1").gameObject.SetActive(false); 
			transform.Find("star2").gameObject.SetActive(false); 
			transform.Find("star3").gameObject.SetActive(false);
		}
	}
}
