/*
 * Holds the SQL text and item mappings for one document type and exposes them to a property grid.
 * Each query sits under a category for its stage: header, new document or document update. The
 * category, display-name and editor attributes affect only how a grid shows and edits the values,
 * not how they are stored. The item lists and extra-table list are created with the object and are
 * never null.
 */
using Alnotor.Connectivity.MSSQL.Interfaces;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;

namespace Alnotor.Connectivity.MSSQL
{
  /// <summary>
  /// Queries for one document type: the header list, a search, and separate insert and update
  /// queries for the header and for each table part.
  /// </summary>
  public class DocumentMapping : TableMapping, IDocumentMapping
  {
    /// <summary>
    /// Overridden only to add this grid category and display name; as an auto-property it has its
    /// own storage, separate from the base property's.
    /// </summary>
    [Category("Шапка"), DisplayName("Запрос списка документов")]
    public override string SQLTemplate { get; set; }

    /// <summary>
    /// Browsable(false) hides this value from the property grid, but code can still read and set
    /// it.
    /// </summary>
    [Browsable(false)]
    public override string NameExt { get; set; }

    [Category("Шапка"), DisplayName("Поиск документа по id или ШК")]
    [Description("SQL запрос поиска документа по id или ШК. Для параметров поиска используются константы @docId и @docBarcode")]
    [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public string SQLSearchDoc { get; set; }

    /// <summary>
    /// The MultilineStringEditor attribute gives this value a multi-line text box in the grid, so
    /// long SQL can be entered there.
    /// </summary>
    [Category("Новый документ"), DisplayName("Сохранение документа (Вставка)")]
    [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public string SQLFinishDocInsert { get; set; }

    [Category("Новый документ"), DisplayName("Сохранение табличной части \"Факт\"")]
    [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public string SQLFinishCurrentItemInsert { get; set; }

    [Category("Новый документ"), DisplayName("Сохранение табличной части \"План\"")]
    [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public string SQLFinishDeclaredItemInsert { get; set; }

    [Category("Обновление документа"), DisplayName("Сохранение документа")]
    [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public string SQLFinishDocUpdate { get; set; }

    [Category("Обновление документа"), DisplayName("Сохранение табличной части \"Факт\"")]
    [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public string SQLFinishCurrentItemUpdate { get; set; }

    [Category("Обновление документа"), DisplayName("Сохранение табличной части \"План\"")]
    [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public string SQLFinishDeclaredItemUpdate { get; set; }

    /// <summary>
    /// "План" lines and "Факт" lines are kept in separate lists, each with its own insert and
    /// update query above.
    /// </summary>
    [Category("Табличная часть"), DisplayName("План")]
    public List<DocumentItemMapping> DeclaredItems { get; } = new List<DocumentItemMapping>();

    /// <summary>
    /// Being get-only with an initializer, each list exists from construction and cannot be
    /// replaced, only filled or emptied in place.
    /// </summary>
    [Category("Табличная часть"), DisplayName("Факт")]
    public List<DocumentItemMapping> CurrentItems { get; } = new List<DocumentItemMapping>();

    /// <summary>
    /// The blank line below does not separate these attributes from the property; they still apply
    /// to ExtTableMapping.
    /// </summary>
    [Category("Дополнительные таблицы"), DisplayName("Таблицы")]
    [Description("SQL запросы для дополнительных таблиц")]

    public List<ExtTableMapping> ExtTableMapping { get; } = new List<ExtTableMapping>(); 
       
  }

}
