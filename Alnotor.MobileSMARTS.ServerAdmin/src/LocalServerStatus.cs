/*
 * Enumerates the states a local server can be in, including a web service error.
 */
namespace Alnotor.MobileSMARTS.ServerAdmin
{
  public enum LocalServerStatus
  {
    NotInstalled,
    Stoped,
    Started,
    WebServiceError
  }
}
