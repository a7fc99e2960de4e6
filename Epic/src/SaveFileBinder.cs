using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// Lets a save file name only the types that PlayerData is made of: the game's own types, lists
/// and arrays of them, and plain values. A file that names any other type fails to load.
/// </summary>
public class SaveFileBinder : SerializationBinder
{
    public override Type BindToType(string assemblyName, string typeName)
    {
        Type type = Type.GetType(typeName + ", " + assemblyName);
        if (type == null || !IsSaveType(type))
        {
            throw new SerializationException("Not a save file type: " + typeName);
        }
        return type;
    }

    static bool IsSaveType(Type type)
    {
        if (type.IsArray)
        {
            return IsSaveType(type.GetElementType());
        }
        if (type.IsGenericType)
        {
            return type.GetGenericTypeDefinition() == typeof(List<>) && IsSaveType(type.GetGenericArguments()[0]);
        }
        return type.Assembly == typeof(PlayerData).Assembly || type.IsPrimitive || type == typeof(string) || type == typeof(DateTime);
    }
}
