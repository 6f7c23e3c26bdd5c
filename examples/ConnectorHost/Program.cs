using System;
using System.Windows.Forms;
using Alnotor.ComponentModel;
using Alnotor.Connectivity.SqlServer;

namespace ConnectorHost
{
  /// <summary>
  /// Does the admin program's part: titles the connector with its DisplayTypeName and edits a new
  /// instance in a PropertyGrid.
  /// </summary>
  static class Program
  {
    [STAThread]
    static void Main()
    {
      var displayTypeName = (DisplayTypeNameAttribute)Attribute.GetCustomAttribute(typeof(SqlServerConnector), typeof(DisplayTypeNameAttribute));
      var form = new Form { Text = displayTypeName.DisplayTypeName, Width = 600, Height = 700 };
      form.Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = new SqlServerConnector() });
      Application.Run(form);
    }
  }
}
