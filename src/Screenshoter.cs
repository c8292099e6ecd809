/*
 * Editor context-menu action that saves a screenshot. The path is Path plus the file name plus the
 * enum name as the extension, and Quality is passed as the capture's size multiplier.
 */
using UnityEngine;
using System.Collections;

public class Screenshoter : MonoBehaviour
{
    public enum FormatImage
    {
        jpeg,
        png,
        bmp
    }

    [Header("Расширение файла")]
    public FormatImage Format;
    [Header("Путь куда сохранить")]
    public string Path = "Assets/";
    [Header("Название файла")]
    public string NameScreenshotFile = "Screenshot";
    [Header("Качество (Чем больше качество тем больше ждать пока сделается скриншот)")]
    [Range(1, 10)]
    public int Quality = 5;

    [ContextMenu("Screenshot")]
    public void Screenshot()
    {
        // With the defaults the file is Assets/Screenshot.jpeg, captured at five times the screen
        // resolution.
        Application.CaptureScreenshot(Path + NameScreenshotFile + "." + Format, Quality);
    }

    IEnumerator cr_TakeScreenshot()
    {
        yield return null;
    }
}
