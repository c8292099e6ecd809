/*
 * Shows slides one at a time in a text label, advancing on each screen click and deactivating its
 * object after the last slide.
 */
using UnityEngine;
using UnityEngine.UI;

public class KostylHarvestTutorial : MonoBehaviour {
    public Text tutorialText;

    public string[] slides;

    int currentIndex = 0;

	// Use this for initialization
	void Awake () {
        tutorialText.text = slides[currentIndex];
    }
	
	public void OnScreenClick()
    {
        if (++currentIndex >= slides.Length)
        {
            gameObject.SetActive(false);
            return;
        }
        tutorialText.text = slides[currentIndex];
    }
}
