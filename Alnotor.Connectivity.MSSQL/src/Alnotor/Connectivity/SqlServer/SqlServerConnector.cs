/*
 * Holds the settings for a SQL Server connection: server name, authentication mode, login,
 * catalog, and three mapping collections shown under one property-grid category. The class
 * attributes name the forms for checking the connection and editing all parameters; those forms
 * are given by type name in another assembly. The members shown only store values and open no
 * connection.
 */
using System.ComponentModel;
using Alnotor.Warehouse.Design;
using System.Windows.Forms;
using Alnotor.Connectivity.MSSQL;
using Alnotor.ComponentModel;

namespace Alnotor.Connectivity.SqlServer
{
  [DisplayTypeName("Microsoft SQL сервер")]
  [ConnectorCheckingForm("Alnotor.Warehouse.Design.SqlServerConnectorCheckingForm, Alnotor.MobileSMARTS.Design")] // Форма для проверки соединения
  [ConnectorInvokeParams("Alnotor.Warehouse.Design.SqlServerAllParamsForm, Alnotor.MobileSMARTS.Design")] // Форма настроек коннектора

  public class SqlServerConnector : ConnectorTypical
  {
    private string dataSource = "";
    private bool integratedSecurity = true;
    private string userId = "";
    private string password = "";
    private string initialCatalog = "";

    [Description("Имя сервера.")]
    public string DataSource
    {
      get { return this.dataSource; }
      set { this.dataSource = value; }
    }

    [Description("Аутентификация Windows.")]
    public bool IntegratedSecurity
    {
      get { return this.integratedSecurity; }
      set { this.integratedSecurity = value; }
    }

    [Description("Имя пользователя.")]
    public string UserId
    {
      get { return this.userId; }
      set { this.userId = value; }
    }

    /// <summary>
    /// Password depends on IntegratedSecurity at call time. While it is true, the getter returns an
    /// empty string and the setter discards the value, so IntegratedSecurity must be false before
    /// Password is assigned or the password is lost. Switching back to true hides the stored field
    /// but does not clear it.
    /// </summary>
    [Description("Пароль.")]
    public string Password
    {
      get { return this.IntegratedSecurity ? "" : this.password; }
      set { if (!this.IntegratedSecurity) this.password = value; }
    }

    [Description("Каталог.")]
    public string InitialCatalog
    {
      get { return initialCatalog; }
      set { this.initialCatalog = value; }
    }

    /// <summary>
    /// The three mapping lists are get-only and created with the connector, so they are filled in
    /// place rather than replaced.
    /// </summary>
    [Category("Соответствие таблиц")]
    [DisplayName("Справочники")]
    public SQLMappingCollection MappingTables { get; } = new SQLMappingCollection();


    [Category("Соответствие таблиц")]
    [DisplayName("Номенклатура")]
    public ProductMappingCollection ProductMapping { get; } = new ProductMappingCollection();

    [Category("Соответствие таблиц")]
    [DisplayName("Документы")]
    public DocumentMappingCollection DocumentMapping { get; } = new DocumentMappingCollection();

  }
}
