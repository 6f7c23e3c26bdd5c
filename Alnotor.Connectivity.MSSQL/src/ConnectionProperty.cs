/*
 * Collects connection-string parts as plain strings and joins them into one SQL Server style
 * connection string; IntegratedSecurity is free text too.
 */
using System.ComponentModel;

namespace Alnotor.Connectivity.MSSQL
{
  public class ConnectionProperty
  {

    [DisplayName("Data source")]
    public string DataSource { get; set; }
    
    [DisplayName("Initial catalog")]
    public string Catalog { get; set; }

    [DisplayName("Integrated security")]
    public string IntegratedSecurity { get; set; }

    [DisplayName("MultipleActiveResultSets")]
    public string MultipleActiveResultSets { get; set; }

    [DisplayName("User id")]
    public string UserId { get; set; }

    [DisplayName("Password")]
    public string Password { get; set; }

    /// <summary>
    /// Values are joined as-is, with no quoting or checks. For example, DataSource "srv" with every
    /// other property null yields "data source=srv;initial catalog=;…" ending in "Password=".
    /// </summary>
    public string ConnectionString()
    {
      return
      $"data source={DataSource};" +
      $"initial catalog={Catalog};" +
      $"integrated security={IntegratedSecurity};" +
      $"MultipleActiveResultSets={MultipleActiveResultSets};" +
      $"User Id={UserId};" +
      $"Password={Password}";
    }
  }
}
