using System;

/// <summary>
/// Marks a parameterless method that other scripts find and call by reflection.
/// </summary>
[AttributeUsage(AttributeTargets.Method)]
public class MethodInvokeAttribute : Attribute
{
}
