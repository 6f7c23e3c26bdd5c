/*
 * The base mapping between two tables, with a SQL text and field pairs. Its properties are virtual
 * so that subclasses can change their grid attributes.
 */
using Alnotor.Connectivity.MSSQL.Interfaces;
using System.Collections.Generic;
using System.ComponentModel;

namespace Alnotor.Connectivity.MSSQL
{
  public class TableMapping : ITableMapping
  {
    [Category("Таблица"), DisplayName("Имя таблицы MS")]
    virtual public string NameMS { get; set; }

    [Category("Таблица"), DisplayName("Имя внешней таблицы")]
    virtual public string NameExt { get; set; }

    [Category("SQL"), DisplayName("SQL запрос")]
    virtual public string SQLTemplate { get; set; }

    /// <summary>
    /// Each instance starts with an empty list and has no setter, so pairs are added in place.
    /// </summary>
    [Category("Соответствие полей"), DisplayName("Поля")]
    virtual public List<FieldMapping> Fields { get; } = new List<FieldMapping>();

  }
}
