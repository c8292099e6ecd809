// Stand-in for the Unity engine (UnityEngine): Camera, renderers, materials, particles, audio, animator, gizmos.
// Plain holders of their state: nothing is drawn or played.

namespace UnityEngine;

public class Camera : Behaviour
{
    public float orthographicSize = 5;
    /// <summary>
    /// The screen size is fixed at 1280 by 720 here, while Unity reports the camera's actual pixel
    /// rectangle.
    /// </summary>
    public int pixelWidth => 1280;
    public int pixelHeight => 720;

    // Orthographic projection: the camera's local x/y, orthographicSize being half the screen's height.
    public Vector3 WorldToScreenPoint(Vector3 position)
    {
        Vector3 d = Quaternion.Inverse(transform.rotation) * (position - transform.position);
        float k = pixelHeight / (2 * orthographicSize);
        return new Vector3(pixelWidth / 2f + d.x * k, pixelHeight / 2f + d.y * k, d.z);
    }
}

public static class RectTransformUtility
{
    public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? worldPoint : cam.WorldToScreenPoint(worldPoint);
}

public class Material : Object
{
    public int renderQueue = 2000;
}

public abstract class Renderer : Component
{
    public bool enabled = true;
    public Material[] sharedMaterials = new Material[0];
    public Material sharedMaterial
    {
        get => sharedMaterials.Length > 0 ? sharedMaterials[0] : null;
        set { if (sharedMaterials.Length == 0) sharedMaterials = new[] { value }; else sharedMaterials[0] = value; }
    }
    public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
}
public class MeshRenderer : Renderer { }

public class LineRenderer : Renderer
{
    [SerializeField] Vector3[] m_Positions = { Vector3.zero, Vector3.forward };
    public float startWidth = 1, endWidth = 1;
    public int positionCount
    {
        get => m_Positions.Length;
        set => System.Array.Resize(ref m_Positions, value);
    }
    public void SetPositions(Vector3[] positions)
    {
        for (int i = 0; i < positions.Length && i < m_Positions.Length; i++) m_Positions[i] = positions[i];
    }
    public Vector3 GetPosition(int index) => m_Positions[index];
    [System.Obsolete("Use startWidth, endWidth or widthCurve instead.")]
    public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
}

public class ParticleSystem : Component { }

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public bool loop;
    public bool isPlaying { get; private set; }
    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
    public void PlayOneShot(AudioClip clip, float volumeScale = 1) => isPlaying = true;
}

public class Animator : Behaviour
{
    string m_State;
    public void Play(string stateName) => m_State = stateName;
    /// <summary>
    /// layerIndex is ignored here and the last state passed to Play is reported. Unity gives the
    /// state of the requested layer.
    /// </summary>
    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(m_State);
}
public struct AnimatorStateInfo
{
    readonly string m_Name;
    internal AnimatorStateInfo(string name) { m_Name = name; }
    public bool IsName(string name) => m_Name == name;
}

public static class Gizmos
{
    public static Color color { get; set; } = Color.white;
}
