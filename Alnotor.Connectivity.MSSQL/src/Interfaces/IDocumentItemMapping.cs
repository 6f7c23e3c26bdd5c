/*
 * A contract that exposes one SQL text, SQLFinishDoc, as a settable string.
 */
namespace Alnotor.Connectivity.MSSQL.Interfaces
{
  public interface IDocumentItemMapping
  {
    string SQLFinishDoc { get; set; }
  }
}
