/*
 * A table mapping that hides both table names from the property grid, leaving SQLTemplate and
 * Fields visible.
 */
using System.ComponentModel;

namespace Alnotor.Connectivity.MSSQL
{
  public class DocumentItemMapping : TableMapping
  {
    [Browsable(false)]
    public override string NameMS { get; set; }

    [Browsable(false)]
    public override string NameExt { get; set; }
  }
}
