/*
 * A product mapping that keeps the TableMapping shape but replaces the table names and general
 * query with dedicated lookup queries edited in the property grid. Each query is a multi-line
 * string, and its description names the parameter it should use, such as @prodId or @packId. Only
 * the text is stored here; nothing in this class runs or checks the queries.
 */
using Alnotor.Connectivity.MSSQL.Interfaces;
using System.ComponentModel;

namespace Alnotor.Connectivity.MSSQL
{
  public class ProductMapping : TableMapping, IProductMapping
  {
    /// <summary>
    /// Overriding these auto-properties gives the class its own storage and removes them from the
    /// grid. Values set through an ITableMapping or TableMapping reference still go to these
    /// overrides.
    /// </summary>
    [Browsable(false)]
    public override string SQLTemplate { get; set; }

    [Browsable(false)]
    public override string NameMS { get; set; }

    [Browsable(false)]
    public override string NameExt { get; set; }
       
    [Category("SQL"), DisplayName("Запрос по ID товара")]
    [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [Description("Поиск товара по id. Для параметра поиска используются константа @prodId")]
    public string SQLByProductId { get; set; }

    [Category("SQL"), DisplayName("Запрос по ШК товара")]
    [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [Description("Поиск товара по ШК. Для параметра поиска используются константа @prodBarcode")]
    public string SQLByProductIdentity { get; set; }
    
    [Category("SQL"), DisplayName("Запрос товара по наименованию")]
    [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [Description("Поиск товара по наименованию. Для параметра поиска используются константа @prodName")]
    public string SQLByProductName { get; set; }

    [Category("SQL"), DisplayName("Запрос упаковки")]
    [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]    
    [Description("Поиск упаковки по id. Для параметра поиска используются константа @packId")]
    public string SQLByPackId { get; set; }

    /// <summary>
    /// Unlike the four queries above, these two have no description, so the grid names no parameter
    /// for them.
    /// </summary>
    [Category("SQL"), DisplayName("Запрос по ID товара и ID упаковки "), Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public string SQLByProductAndPackId { get; set; }

    [Category("SQL"), DisplayName("Запрос списка товаров"), Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public string SQLGetProductList { get; set; }

  }
}
