// Stand-in for the editor attribute package that marks AudioInfo.AudioPath as an asset path; no
// behaviour.
using System;

[AttributeUsage(AttributeTargets.Field)]
public class AssetPathAttribute : Attribute
{
    public enum PathType
    {
        ResourcesRelative
    }

    public AssetPathAttribute(Type type, PathType pathType)
    {
    }
}
