/*
 * A contract for document mappings: SQL texts for searching documents and inserting or updating
 * documents and items, plus get-only lists of declared items, current items and extra tables,
 * which implementations must create.
 */
using System.Collections.Generic;

namespace Alnotor.Connectivity.MSSQL.Interfaces
{
  public interface IDocumentMapping
  {
    string SQLFinishDocInsert { get; set; }

    string SQLSearchDoc { get; set; }

    List<DocumentItemMapping> DeclaredItems { get; }

    List<DocumentItemMapping> CurrentItems { get; }

    List<ExtTableMapping> ExtTableMapping { get; }

    string SQLFinishCurrentItemInsert { get; set; }
    string SQLFinishCurrentItemUpdate { get; set; }
    string SQLFinishDeclaredItemInsert { get; set; }
    string SQLFinishDeclaredItemUpdate { get; set; }
  }
}
