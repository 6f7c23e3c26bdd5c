/*
 * Pairs an AlnotorName with an ExternalName for one field; neither value is checked.
 */
using Alnotor.Connectivity.MSSQL.Interfaces;
using System.ComponentModel;

namespace Alnotor.Connectivity.MSSQL
{
  public class FieldMapping : IFieldMapping
  {
    [DisplayName("Поле MS")]
    public string AlnotorName { get; set; }

    [DisplayName("Внешнее поле")]
    public string ExternalName { get; set; }
  }
}
