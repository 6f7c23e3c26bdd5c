/*
 * Checks what a PropertyGrid would show for SqlServerConnector, DocumentMapping and
 * ProductMapping: descriptions, display names, categories, hidden properties and the editors they
 * declare. It also checks that the connector's password depends on integrated security, and how
 * ConnectionProperty builds its connection string.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using Alnotor.Connectivity.MSSQL;
using Alnotor.Connectivity.SqlServer;
using Xunit;

namespace Alnotor.Tests
{
  /// <summary>
  /// Reads the connector's types as the admin program's PropertyGrid does.
  /// </summary>
  public class ConnectorTests
  {
    /// <summary>
    /// Filtering on BrowsableAttribute.Yes drops properties marked non-browsable, so indexing a
    /// hidden name returns null, which the Assert.Null checks rely on.
    /// </summary>
    static PropertyDescriptorCollection Browsable(object component)
    {
      return TypeDescriptor.GetProperties(component, new[] { BrowsableAttribute.Yes });
    }

    static void AssertMultiline(PropertyDescriptor property)
    {
      // EditorAttribute stores an assembly-qualified type name, so only the part before the first
      // comma is compared; a property without the attribute gives a null editor here and the next
      // line throws.
      var editor = (EditorAttribute)property.Attributes[typeof(EditorAttribute)];
      Assert.StartsWith(typeof(MultilineStringEditor).FullName + ",", editor.EditorTypeName);
    }

    [Fact]
    public void ConnectorShowsItsSettingsAndCollections()
    {
      PropertyDescriptorCollection properties = Browsable(new SqlServerConnector());

      Assert.Equal("Имя сервера.", properties["DataSource"].Description);
      Assert.Equal(new[] { "Справочники", "Номенклатура", "Документы" }, new[] { "MappingTables", "ProductMapping", "DocumentMapping" }.Select(n => properties[n].DisplayName));
      foreach (string name in new[] { "MappingTables", "ProductMapping", "DocumentMapping" })
      {
        Assert.Equal("Соответствие таблиц", properties[name].Category);
        // GetEditor builds the UITypeEditor the property declares, and IsType accepts exactly
        // CollectionEditor, not a subclass.
        Assert.IsType<CollectionEditor>(properties[name].GetEditor(typeof(UITypeEditor)));
      }
    }

    [Fact]
    public void DocumentShowsItsQueriesAndTableLists()
    {
      PropertyDescriptorCollection properties = Browsable(new DocumentMapping());

      Assert.Null(properties["NameExt"]);
      Assert.Equal("Шапка", properties["SQLTemplate"].Category);
      Assert.Equal("Запрос списка документов", properties["SQLTemplate"].DisplayName);
      AssertMultiline(properties["SQLSearchDoc"]);
      AssertMultiline(properties["SQLFinishDocUpdate"]);
      Assert.Equal(new[] { "План", "Факт", "Таблицы", "Поля" }, new[] { "DeclaredItems", "CurrentItems", "ExtTableMapping", "Fields" }.Select(n => properties[n].DisplayName));
      foreach (string name in new[] { "DeclaredItems", "CurrentItems", "ExtTableMapping", "Fields" })
      {
        Assert.IsType<CollectionEditor>(properties[name].GetEditor(typeof(UITypeEditor)));
      }
    }

    [Fact]
    public void ProductMappingHidesTableNamesAndTheGeneralQuery()
    {
      PropertyDescriptorCollection properties = Browsable(new ProductMapping());

      Assert.Null(properties["NameMS"]);
      Assert.Null(properties["NameExt"]);
      Assert.Null(properties["SQLTemplate"]);
      AssertMultiline(properties["SQLByProductIdentity"]);
      Assert.Equal("Поля", properties["Fields"].DisplayName);
    }

    /// <summary>
    /// A new connector starts with integrated security on, so the first password reads back empty.
    /// </summary>
    [Fact]
    public void PasswordIsDroppedWhileIntegratedSecurityIsOn()
    {
      var connector = new SqlServerConnector();
      connector.Password = "lost";
      Assert.Equal("", connector.Password);

      connector.IntegratedSecurity = false;
      connector.Password = "kept";
      Assert.Equal("kept", connector.Password);

      // Turning integrated security back on also empties a password that was already kept.
      connector.IntegratedSecurity = true;
      Assert.Equal("", connector.Password);
    }

    [Fact]
    public void ConnectionStringJoinsTheProperties()
    {
      var connection = new ConnectionProperty { DataSource = "srv", Catalog = "wh", IntegratedSecurity = "false", MultipleActiveResultSets = "true", UserId = "admin", Password = "pw" };
      // Keys come out in a fixed order, joined by ';' with no trailing separator, and values are
      // copied as given; here IntegratedSecurity is the string "false".
      Assert.Equal("data source=srv;initial catalog=wh;integrated security=false;MultipleActiveResultSets=true;User Id=admin;Password=pw", connection.ConnectionString());
    }
  }
}
