// Stand-in for the host's connector SDK: the server program that loads connectors provides these
// types, and no registry serves them. Only what SqlServerConnector uses is here.
using System;

namespace Alnotor.Connectivity
{
  /// <summary>
  /// Base class of the host's connectors.
  /// </summary>
  public abstract class ConnectorTypical
  {
  }
}

namespace Alnotor.ComponentModel
{
  /// <summary>
  /// The name under which the admin program shows a connector type.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class)]
  public class DisplayTypeNameAttribute : Attribute
  {
    public DisplayTypeNameAttribute(string displayTypeName)
    {
      DisplayTypeName = displayTypeName;
    }

    public string DisplayTypeName { get; }
  }
}

namespace Alnotor.Warehouse.Design
{
  /// <summary>
  /// Names the form that checks a connector's connection; the form lives in the host's design assembly.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class)]
  public class ConnectorCheckingFormAttribute : Attribute
  {
    public ConnectorCheckingFormAttribute(string typeName)
    {
      TypeName = typeName;
    }

    public string TypeName { get; }
  }

  /// <summary>
  /// Names the form with all of a connector's settings; the form lives in the host's design assembly.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class)]
  public class ConnectorInvokeParamsAttribute : Attribute
  {
    public ConnectorInvokeParamsAttribute(string typeName)
    {
      TypeName = typeName;
    }

    public string TypeName { get; }
  }
}
