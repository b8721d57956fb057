using UnityEngine;

/// <summary>
/// Shows the field as an inspector button with the given label that calls the named method.
/// </summary>
public class ButtonAttribute : PropertyAttribute
{
    public string label;
    public string method;

    public ButtonAttribute(string label, string method)
    {
        this.label = label;
        this.method = method;
    }
}
