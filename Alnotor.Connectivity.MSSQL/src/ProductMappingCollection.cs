/*
 * A typed list of ProductMapping entries, with only List<T> behavior.
 */
using System.Collections.Generic;

namespace Alnotor.Connectivity.MSSQL
{
  public class ProductMappingCollection : List<ProductMapping>
  {
    public ProductMappingCollection()
    {
    }
  }
}
