/*
 * Shows a message panel. ShowText ignores null or empty text; otherwise it activates textObject
 * and writes the text into the first Text component found under it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextManager : MonoBehaviour
{
	[SerializeField]
	private GameObject textObject;

    private Text textMessage;


    void Start()
    {
        textMessage = textObject.GetComponentInChildren<Text>();
    }

	public void ShowText(string text)
	{
		if (string.IsNullOrEmpty(text))
			return;

		textObject.SetActive(true);
        textObject.GetComponentInChildren<Text>().text = text;
	}
}
