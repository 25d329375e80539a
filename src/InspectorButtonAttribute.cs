using System;

/// <summary>
/// Inspector-only marker: draws a button that calls the named method.
/// </summary>
public class InspectorButtonAttribute : Attribute
{
    public InspectorButtonAttribute(string method)
    {
    }
}
