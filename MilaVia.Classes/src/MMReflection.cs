/*
 * Reflection helpers that enumerate the public methods or properties of a type through callbacks,
 * and that deep-copy an object graph by binary serialization.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace MilaVia.Classes
{
  public class MMReflection
  {
    public delegate void LoopMethodsCallback(MethodInfo member, Attribute attribute);

    /// <summary>
    /// The callback runs once for each pair of public method and custom attribute. A method without
    /// attributes is never reported, and a method with two attributes is reported twice.
    /// </summary>
    public static void LoopMethods(Type loopType, LoopMethodsCallback callback)
    {
      MethodInfo[] methods = loopType.GetMethods();
      foreach (MethodInfo method in methods)
      {
        Attribute[] attributes = Attribute.GetCustomAttributes(method);
        foreach (Attribute a in attributes)
          callback(method, a);
      }
    }

    public delegate void LoopPropertiesCallback(PropertyInfo property);

    public static void LoopProperties(Type loopType, LoopPropertiesCallback callback)
    {
      PropertyInfo[] properties = loopType.GetProperties();
      foreach (PropertyInfo property in properties)
      {
        callback(property);
      }
    }

    public static object CloneObject(object source)
    {
      object res = null;
      if (source != null)
      {
        Type t = source.GetType();
        // A null source gives null, and a source type not marked serializable is rejected before
        // any copy is made.
        if (!t.IsSerializable)
          throw new ArgumentException("The type must be serializable.", "source");
        IFormatter f = new BinaryFormatter();
        Stream s = new MemoryStream();
        using (s)
        {
          f.Serialize(s, source);
          // Serialize leaves the stream at its end, so it must be rewound before Deserialize can
          // read the copy back.
          s.Seek(0, SeekOrigin.Begin);
          res = f.Deserialize(s);
        }
      }
      return res;
    }
  }
}
