/*
 * A typed list of DocumentMapping entries, with only List<T> behavior.
 */
using System.Collections.Generic;

namespace Alnotor.Connectivity.MSSQL
{
  public class DocumentMappingCollection : List<DocumentMapping>
  {
    public DocumentMappingCollection()
    {
    }
  }

}
