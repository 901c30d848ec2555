/*
 * Applies the inspector fill and outline colours once, in Start, to the required
 * OverrideTextBoxColor on the same object.
 */
using UnityEngine;
using CatlikeCoding.TextBox;

[RequireComponent(typeof(OverrideTextBoxColor))]
public class SimpleColorSwitch : MonoBehaviour
{
    private OverrideTextBoxColor textColor;

    public Color outlineColorOverride = new Color(1f, 1f, 1f, 1f);
    public Color internalColorOverride = new Color(1f, 1f, 1f, 1f);

    public bool hasOutline = true;

    /// <summary>
    /// The component is fetched in Awake so it is ready by Start.
    /// </summary>
    private void Awake()
    {
        textColor = GetComponent<OverrideTextBoxColor>();
    }
    private void Start()
    {
        textColor.SetColor(internalColorOverride, outlineColorOverride);
    }
}
