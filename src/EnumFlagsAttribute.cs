/*
 * PropertyAttribute with no data; the attribute type alone marks the fields it is applied to.
 */
using UnityEngine;

public class EnumFlagsAttribute : PropertyAttribute
{
    public EnumFlagsAttribute()
    {
    }
}
