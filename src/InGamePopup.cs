using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Floating text from the MonoPull pool; it returns itself after one second of unscaled time.
/// </summary>
public class InGamePopup : MonoBehaviour
{
    public Text text;

    public void Show(Vector3 position, Color color, string message, int value)
    {
        transform.position = position;
        text.color = color;
        text.text = value != 0 ? message + " " + value : message;
        StartCoroutine(cr_Return());
    }

    IEnumerator cr_Return()
    {
        float t = 0;
        while (t < 1f)
        {
            t += Time.unscaledDeltaTime;
            yield return null;
        }
        MonoPull.Instance.Return(gameObject);
    }
}
