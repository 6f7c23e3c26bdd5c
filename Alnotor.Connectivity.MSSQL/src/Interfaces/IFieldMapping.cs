/*
 * A contract for one name pair, implemented by FieldMapping.
 */
namespace Alnotor.Connectivity.MSSQL.Interfaces
{
  public interface IFieldMapping
  {
    string AlnotorName { get; set; }
    string ExternalName { get; set; }
  }
}
