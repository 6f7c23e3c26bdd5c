/*
 * A table mapping that hides the external table name and adds a second SQL text, SQLFinish,
 * alongside the query in SQLTemplate.
 */
using System.ComponentModel;

namespace Alnotor.Connectivity.MSSQL
{
  public class ExtTableMapping : TableMapping
  {
    [Category("SQL"), DisplayName("Запрос таблицы")]
    public override string SQLTemplate { get; set; }

    [Category("SQL"), DisplayName("Сохранение таблицы")]
    public string SQLFinish { get; set; }

    [Browsable(false)]
    public override string NameExt { get; set; }
  }

}
