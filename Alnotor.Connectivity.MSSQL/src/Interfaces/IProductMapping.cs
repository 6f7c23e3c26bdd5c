/*
 * A contract listing the SQL lookup texts a product mapping must supply; ProductMapping implements
 * each one as an auto-property.
 */
namespace Alnotor.Connectivity.MSSQL.Interfaces
{
  public interface IProductMapping
  {
    string SQLByProductId { get; set; }

    string SQLByProductIdentity { get; set; }
    string SQLByProductName { get; set; }
    string SQLByPackId { get; set; }
    string SQLByProductAndPackId { get; set; }

    string SQLGetProductList { get; set; }
  }
}
