// Stand-in for QuickOutline's Outline: outline mode and width as state; nothing is drawn.
using UnityEngine;

public class Outline : MonoBehaviour
{
    public enum Mode
    {
        OutlineAll,
        OutlineVisible
    }

    [SerializeField] private Mode outlineMode;
    [SerializeField] private float outlineWidth = 2f;

    public Mode OutlineMode
    {
        get => outlineMode;
        set => outlineMode = value;
    }

    public float OutlineWidth
    {
        get => outlineWidth;
        set => outlineWidth = value;
    }
}
