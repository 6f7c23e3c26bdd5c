/*
 * A contract for a table mapping: two names, one SQL text, and a get-only field list.
 */
using System.Collections.Generic;

namespace Alnotor.Connectivity.MSSQL.Interfaces
{
  public interface ITableMapping
  {
    string NameMS { get; set; }
    string NameExt { get; set; }

    string SQLTemplate { get; set; }

    List<FieldMapping> Fields { get; }
  }
}
