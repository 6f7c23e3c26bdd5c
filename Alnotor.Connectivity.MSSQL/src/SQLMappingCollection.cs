/*
 * A typed list of TableMapping entries; subclasses such as ExtTableMapping can also be stored.
 */
using System.Collections.Generic;

namespace Alnotor.Connectivity.MSSQL
{
  public class SQLMappingCollection : List<TableMapping>
  {
    public SQLMappingCollection()
    {
    }
  }

}
